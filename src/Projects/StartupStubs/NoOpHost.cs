/*
 * An empty method kept from inlining, so each call stays a real call.
 */
using System.Runtime;

namespace StartupStubs
{
    internal class NoOpHost
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void Touch()
        {
        }
    }
}
