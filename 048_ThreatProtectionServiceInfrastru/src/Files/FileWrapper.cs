/*
 * Gives a thin file-system facade over System.IO, plus a bulk delete that removes every file in
 * one folder that matches a search pattern. The bulk delete checks the token before each file.
 * When a single file cannot be removed, it logs the failure rather than throwing.
 */
using System;
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.ErrorDrain.Types;
using ThreatProtectionService.Infrastructure.Interfaces;

namespace ThreatProtectionService.Infrastructure.Files;

public sealed class FileWrapper : IFile
{
    private readonly ILogger<FileWrapper> _logger;

    public FileWrapper(ILogger<FileWrapper> logger)
    {
        _logger = logger;
    }

    public bool Exists(string path)
    {
        return File.Exists(path);
    }

    public void Copy(string sourceFileName, string destFileName)
    {
        File.Copy(sourceFileName, destFileName);
    }

    public void Delete(string path)
    {
        File.Delete(path);
    }

    public void DeleteFiles(string folderPath, string pattern, CancellationToken ct)
    {
        // Only the top-level folder is searched. Errors from the enumeration itself, such as a
        // missing folder, are not caught here.
        foreach (var file in Directory.EnumerateFiles(folderPath, pattern))
        {
            if (ct.IsCancellationRequested)
            {
                return;
            }

            try
            {
                File.Delete(file);
                _logger.LogDebug("File {FileName} was deleted.", Path.GetFileName(file));
            }
            catch (Exception ex)
            {
                // The wrapped exception names the file and keeps the original as its inner
                // exception, and the loop goes on to the next file.
                _logger.LogErrorReport(new FileWrapperException("Failed to delete file, " + Path.GetFileName(file) + " is locked or inaccessible.", ex).StampStackTrace(), $"Failed to delete file.");
            }
        }
    }

    public long GetLength(string path)
    {
        return new FileInfo(path).Length;
    }
}

public sealed class FileWrapperException : Exception
{
    public FileWrapperException(string message, Exception inner) : base(message, inner)
    {
    }
}
