// Stand-in for DSUtilities.NativeMethods (the maker's utility library, which no registry serves):
// PathIsNetworkPath, answered from the path string as the Windows function of that name does.
using System;

namespace DSUtilities
{
    /// <summary>
    /// Path helpers of the utility library.
    /// </summary>
    public static class NativeMethods
    {
        /// <summary>
        /// Determines whether a path names a network resource: a UNC path (<c>\\server\share</c>, <c>//server/share</c>),
        /// or a path under <c>/net/</c>, where the Linux automounter reaches <c>server/share</c>
        /// (Mono turns <c>//server/share</c> into <c>/server/share</c>).
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns>True for a network path.</returns>
        public static Boolean PathIsNetworkPath(String path)
        {
            return path != null && (path.StartsWith(@"\\") || path.StartsWith("//") || path.StartsWith("/net/"));
        }
    }
}
