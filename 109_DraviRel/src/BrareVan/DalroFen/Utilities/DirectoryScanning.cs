/*
 * Lists every file under a directory and checks the list before it is used for a folder download.
 * ScanDirectory normalises the name with a trailing separator, enumerates recursively and takes at
 * most one file past the limit. It then hands the list to Validate, which rejects an empty list, a
 * list that went past the limit, and any file nested too deep, a symbolic link or a path that is
 * too long. Only the first error found is returned, and any error yields an empty file array.
 */
using System.IO;
using System.Linq;
using BrareVan.DalroFen.Core;

#nullable enable
namespace BrareVan.DalroFen.Utilities
{
    public static class DirectoryScanning
    {
        private const int MaxAllowedDepth = 5; // Depth is computed based on amount of DirectorySeparatorChar "\" in the path.
        public const int MaxFilesInDirectory = 1000;

        /// <summary>
        /// The too-many check tests for exactly filesLimit + 1 entries, so it relies on the caller
        /// capping the list as ScanDirectory does.
        /// </summary>
        public static FolderDownloadError Validate(string directoryName, string[] containedFiles, int filesLimit = MaxFilesInDirectory, int pathDepth = MaxAllowedDepth)
        {
            if (containedFiles.Length == 0)
            {
                return FolderDownloadError.ZeroFiles;
            }

            if (containedFiles.Length == filesLimit + 1)
            {
                return FolderDownloadError.TooManyFiles;
            }

            // The directory name ends with a separator, so a file directly inside it has the same
            // depth and a relative depth of 0.
            var sourcePathDepth = GetFilePathDepth(directoryName);

            foreach (var file in containedFiles)
            {
                var(hasError, error) = ValidateFileInFolder(pathDepth, file, sourcePathDepth);
                if (hasError)
                {
                    return error;
                }
            }
            return FolderDownloadError.None;
        }

        private static (bool, FolderDownloadError) ValidateFileInFolder(int pathDepth, string file, int sourcePathDepth)
        {
            // With the default depth of 5, a directory "C:\a\" counts 2 separators and
            // "C:\a\1\2\3\4\5\f" counts 7, giving 5, so it is rejected.
            if (GetFilePathDepth(file) - sourcePathDepth >= pathDepth)
            {
                return (true, FolderDownloadError.PathTooDeep);
            }

            try
            {
                // A link is detected through FileInfo.LinkTarget being non-null; building the
                // FileInfo can raise PathTooLongException, which becomes its own error.
                if (IsSymbolic(file))
                {
                    return (true, FolderDownloadError.SymbolicLink);
                }
            }
            catch (PathTooLongException)
            {
                return (true, FolderDownloadError.FileNameOrPathTooLong);
            }

            return (false, FolderDownloadError.None);
        }

        private static bool IsSymbolic(string path)
        {
            FileInfo pathInfo = new FileInfo(path);
            return pathInfo.LinkTarget != null;
        }

        public static (string[] containedFiles, FolderDownloadError) ScanDirectory(
            string directoryName,
            int filesLimit = MaxFilesInDirectory,
            int pathDepth = MaxAllowedDepth)
        {
            // The trailing separator makes the depth count in Validate line up with the files'
            // paths; an empty name makes Last() throw here.
            if (directoryName.Last() != Path.DirectorySeparatorChar)
            {
                directoryName += Path.DirectorySeparatorChar;
            }

            if (!Directory.Exists(directoryName))
            {
                return ([], FolderDownloadError.PathNotFound);
            }

            // Taking one extra file is what lets Validate tell "exactly at the limit" from "over
            // it" without listing the whole tree.
            string[] containedFiles = Directory
                .EnumerateFiles(directoryName, "*.*", SearchOption.AllDirectories)
                .Take(filesLimit + 1)
                .ToArray();

            var validation = Validate(directoryName, containedFiles, filesLimit, pathDepth);
            if (validation != FolderDownloadError.None)
            {
                return ([], validation);
            }

            return (containedFiles, FolderDownloadError.None);

        }

        private static int GetFilePathDepth(string fullFilePath)
            => fullFilePath.Count(c => c == Path.DirectorySeparatorChar);
    }
}
