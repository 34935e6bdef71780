/*
 * Checks whether a folder's subdirectories can be listed, and reads a named file from each direct
 * subdirectory of a folder, newest-written subdirectory first. Only one level of subdirectories is
 * searched. GetDirectoryFileContentsRecursively is lazy: nothing is listed or read until the
 * caller enumerates, and each file is read when its item is requested. A missing search folder
 * yields no items. An IOException while reading a file's content yields an empty string for that
 * file.
 */
using Microsoft.Extensions.Logging;
using BrareVan.TelriRen.Shared.CrashReporting;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace BrareVan.TelriRen.Shared.IO
{
    internal class FileReader : IFileReader
    {
        private readonly ILogger<FileReader> _logger;
        private readonly ICrashReporter _crashReporter;
        private readonly IFileWrapper _fileWrapper;

        public FileReader(
            ILogger<FileReader> logger,
            ICrashReporter crashReporter,
            IFileWrapper fileWrapper)
        {
            _logger = logger;
            _crashReporter = crashReporter;
            _fileWrapper = fileWrapper;
        }

        public bool CanAccessDirectoryContents(string path)
        {
            try
            {
                // Listing subdirectories serves only as a probe, and the result is discarded. Only
                // access-denied and not-found become false; other exceptions, such as an invalid
                // path, propagate.
                Directory.GetDirectories(path);
                return true;
            }
            catch (UnauthorizedAccessException unauthorizedAccessException)
            {
                _logger.LogError(unauthorizedAccessException, "User has no access to read {path}", path);
                _crashReporter.SendException(unauthorizedAccessException);
            }
            catch (DirectoryNotFoundException directoryNotFoundException)
            {
                _logger.LogError(directoryNotFoundException, "Directory {path} not found", path);
                _crashReporter.SendException(directoryNotFoundException);
            }

            return false;
        }

        public IEnumerable<string> GetDirectoryFileContentsRecursively(string path, string fileName)
        {
            // Because this is an iterator, the folder is listed on the first MoveNext, not when
            // the method is called.
            var directories = GetDirectoriesSortedByLastUsed(path);
            foreach (var directory in directories)
            {
                var filePath = Path.Combine(directory.FullName, fileName);
                if (_fileWrapper.Exists(filePath))
                {
                    yield return ReadFile(filePath);
                }
            }
        }

        private static IEnumerable<DirectoryInfo> GetDirectoriesSortedByLastUsed(string searchPath)
        {
            try
            {
                // OrderByDescending is deferred, but GetDirectories has already run by this point.
                // A missing folder is therefore caught here and not later, during enumeration.
                return new DirectoryInfo(searchPath).GetDirectories().OrderByDescending(x => x.LastWriteTime);
            }
            catch (DirectoryNotFoundException)
            {
                return Array.Empty<DirectoryInfo>();
            }
        }

        /// <summary>
        /// FileShare.ReadWrite allows reading while another process holds the file open for
        /// writing. Only an IOException during reading is caught; a failure to open the stream
        /// propagates to the enumerating caller.
        /// </summary>
        private string ReadFile(string filePath)
        {
            using FileStream fileStream = new(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            using StreamReader streamReader = new(fileStream);
            // Stays empty when reading fails, so the caller gets an empty string and no partial
            // content.
            string fileContents = string.Empty;

            try
            {
                fileContents = streamReader.ReadToEnd();
            }
            catch (IOException ioException)
            {
                _logger.LogError(ioException, "Was not able to read {filePath} file", filePath);
            }

            return fileContents;
        }
    }
}
