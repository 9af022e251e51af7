// Stand-in for DSUtilities.IO (the maker's utility library, which no registry serves): the directory validator,
// which checks the real file system.
using System;
using System.Diagnostics;
using System.IO;

namespace DSUtilities.IO
{
    /// <summary>
    /// What a directory validation found.
    /// </summary>
    public enum DirectoryValidationResultType
    {
        /// <summary>The directory can be written to.</summary>
        Valid,
        /// <summary>The directory does not exist.</summary>
        NotFound,
        /// <summary>The directory can't be written to.</summary>
        AccessDenied,
        /// <summary>The volume of the directory is full.</summary>
        VolumeSpaceError,
        /// <summary>The network location of the directory can't be reached.</summary>
        NetworkTimeout
    }

    /// <summary>
    /// The result of a directory validation.
    /// </summary>
    public sealed class DirectoryValidationResult
    {
        internal DirectoryValidationResult(DirectoryValidationResultType type)
        {
            DirectoryValidationResultType = type;
        }

        /// <summary>Gets what the validation found.</summary>
        public DirectoryValidationResultType DirectoryValidationResultType { get; private set; }
    }

    /// <summary>
    /// Checks whether a directory can hold new files.
    /// </summary>
    public interface IDirectoryValidator
    {
        /// <summary>
        /// Validates a directory.
        /// </summary>
        /// <param name="path">The directory.</param>
        /// <param name="checkWriteAccess">Whether to check that a file can be created in it.</param>
        /// <param name="checkFreeSpace">Whether to check that its volume has free space.</param>
        /// <returns>What the validation found.</returns>
        DirectoryValidationResult Validate(String path, Boolean checkWriteAccess, Boolean checkFreeSpace);

        /// <summary>
        /// Gets the free space on the volume of a directory, in bytes.
        /// </summary>
        /// <param name="path">The directory.</param>
        /// <returns>The bytes available.</returns>
        Int64 GetFreeDiskSpace(String path);
    }

    /// <summary>
    /// Creates the IO helpers.
    /// </summary>
    public sealed class IOFactory
    {
        /// <summary>Gets the factory.</summary>
        public static IOFactory Instance { get; } = new IOFactory();

        /// <summary>
        /// Creates a directory validator.
        /// </summary>
        /// <returns>The validator.</returns>
        public IDirectoryValidator CreateDirectoryValidator()
        {
            return new DirectoryValidator();
        }
    }

    internal sealed class DirectoryValidator : IDirectoryValidator
    {
        public DirectoryValidationResult Validate(String path, Boolean checkWriteAccess, Boolean checkFreeSpace)
        {
            var type = DirectoryValidationResultType.Valid;
            if (!Directory.Exists(path))
                type = NativeMethods.PathIsNetworkPath(path) ? DirectoryValidationResultType.NetworkTimeout : DirectoryValidationResultType.NotFound;
            else if (checkWriteAccess && !CanCreateFile(path))
                type = DirectoryValidationResultType.AccessDenied;
            else if (checkFreeSpace && GetFreeDiskSpace(path) == 0)
                type = DirectoryValidationResultType.VolumeSpaceError;
            return new DirectoryValidationResult(type);
        }

        public Int64 GetFreeDiskSpace(String path)
        {
            // The volume is the one of the nearest directory that exists; df reads it.
            path = Path.GetFullPath(path);
            while (!Directory.Exists(path))
                path = Path.GetDirectoryName(path);
            var df = Process.Start(new ProcessStartInfo("df", "--output=avail -B1 \"" + path + "\"") { RedirectStandardOutput = true, UseShellExecute = false });
            var lines = df.StandardOutput.ReadToEnd().Split('\n');
            df.WaitForExit();
            return Int64.Parse(lines[1].Trim());
        }

        private static Boolean CanCreateFile(String path)
        {
            try
            {
                using (File.Create(Path.Combine(path, Path.GetRandomFileName()), 1, FileOptions.DeleteOnClose)) { }
                return true;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }
    }
}
