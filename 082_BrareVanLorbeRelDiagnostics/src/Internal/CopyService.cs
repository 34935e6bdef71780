/*
 * Copies one file into a target folder fixed at construction and returns the new file's full path.
 * On any failure it logs the error and returns an empty string instead of throwing, so callers
 * test the result rather than catch exceptions.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;

namespace BrareVan.LorbeRel.Diagnostics.Internal;

public class CopyService
{
    private readonly ILogger _logger;
    private readonly string _targetFolder;
    /// <summary>
    /// Buffer size in bytes (80 KiB) for both file streams.
    /// </summary>
    private const int DefaultBufferSize = 81920;

    public CopyService(string targetFolder, ILogger logger)
    {
        _logger = logger;
        _targetFolder = targetFolder;
    }

    public async Task<string> TryCreateCopy(string sourceFilePath, string targetFileName)
    {
        try
        {
            var targetFilePath = Path.Combine(_targetFolder, targetFileName);
            using var sourceStream = CreateSourceStream(sourceFilePath);
            // FileMode.CreateNew throws if the target already exists, so a name clash gives an
            // empty result rather than overwriting an earlier copy.
            using var targetStream = CreateTargetStream(targetFilePath);
            await sourceStream.CopyToAsync(targetStream).ConfigureAwait(false);
            _logger.LogInformation("Successfully copied {File} to {Target}", Path.GetFileName(sourceFilePath), _targetFolder);
            return targetFilePath;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to copy {File} to {Target}", Path.GetFileName(sourceFilePath), _targetFolder);
            return string.Empty;
        }
    }

    private static FileStream CreateSourceStream(string path)
    {
        const FileAccess access = FileAccess.Read;
        // Sharing Read, Write and Delete lets a file still held open, or being written, by another
        // process be copied.
        return new FileStream(path, FileMode.Open, access, FileShare.Read | FileShare.Write | FileShare.Delete,
            DefaultBufferSize,
            FileOptions.SequentialScan | FileOptions.Asynchronous);
    }

    private static FileStream CreateTargetStream(string path)
    {
        const FileAccess access = FileAccess.Write;
        return new FileStream(path, FileMode.CreateNew, access, FileShare.Read,
            DefaultBufferSize, FileOptions.SequentialScan | FileOptions.Asynchronous);
    }
}
