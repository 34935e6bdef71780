/*
 * Finds outdated installer files under a folder and deletes files. Both methods log I/O errors and
 * swallow them instead of throwing, so a caller can pass the list from GetOldSetupFiles straight
 * to Delete.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Melranex.Logging;
using Melranex.Logging.Abstractions;
using UpdaterWindowsService.Interfaces.Internals.IO;

namespace UpdaterWindowsService.Internals.IO;

public class FileIO : IFileIO
{
    private static readonly string[] SetupFileSearchPatterns = { "*.exe", "*.msi" };
    private static readonly ILog _logger = LogProvider.GetCurrentClassLogger();

    public IEnumerable<string> GetOldSetupFiles(string path)
    {
        try
        {
            var directory = new DirectoryInfo(path);
            if (!directory.Exists)
                return Enumerable.Empty<string>();

            // Both patterns are searched recursively and merged before sorting, so only the single
            // newest installer of either type is left out; if that one is an .msi, every .exe is
            // returned. ToList runs the search inside the try, so enumeration errors are caught.
            return SetupFileSearchPatterns
                .SelectMany(pattern => directory.GetFiles(pattern, SearchOption.AllDirectories))
                .OrderByDescending(f => f.CreationTimeUtc) // Sort installers by date, descending
                .Skip(1) // Skip first, since that is our most recent installer we might want to use
                .Select(f => f.FullName)
                .ToList();
        }
        catch (Exception e)
        {
            _logger.Error("Could not enumerate directory {path}", e, path);
            return Enumerable.Empty<string>();
        }
    }

    public void Delete(string file)
    {
        try
        {
            File.Delete(file);
        }
        catch (Exception e)
        {
            _logger.Error("Error deleting file {file}", e, file);
        }
    }
}
