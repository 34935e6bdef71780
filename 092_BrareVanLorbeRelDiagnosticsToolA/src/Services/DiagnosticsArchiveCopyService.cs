/*
 * Copies a diagnostics archive to the current user's desktop without overwriting anything there.
 * It first compares the source file's length with the free space on the drive that holds the
 * desktop, then picks an unused target name and streams the file asynchronously. Every failure,
 * including too little space, is logged and ends in an empty string, so callers test the result
 * for emptiness instead of catching exceptions.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;

namespace BrareVan.LorbeRel.DiagnosticsTool.Application.Services;

public sealed class DiagnosticsArchiveCopyService : IDiagnosticsArchiveCopyService
{
    private readonly ILogger<DiagnosticsArchiveCopyService> _logger;
    private const string ZipExtension = ".zip";
    private const int DefaultBufferSize = 81920;

    public DiagnosticsArchiveCopyService(ILogger<DiagnosticsArchiveCopyService> logger)
    {
        _logger = logger;
    }

    /// <summary>
    /// Returns the full path of the new copy, or an empty string if there was too little space or
    /// the copy failed.
    /// </summary>
    public async Task<string> TryCopyFileToDesktop(string source, string targetName)
    {
        if (HasSufficientDiskSpace(source))
        {
            return await TryCopyFile(source, GetUniqueTargetPath(targetName));
        }

        _logger.LogError("Insufficient disk space to copy diagnostics archive to desktop.");
        return string.Empty;
    }

    private async Task<string> TryCopyFile(string source, string target)
    {
        try
        {
            using var sourceStream = CreateSourceStream(source);
            // CreateNew throws if the file appeared after the name was chosen; the catch below
            // then returns an empty string rather than overwriting it.
            using var targetStream = CreateTargetStream(target);

            await sourceStream.CopyToAsync(targetStream);
            _logger.LogInformation("Successfully copied {File} to {Target}", Path.GetFileName(source), target);
            return target;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to copy {File}", Path.GetFileName(source));
            return string.Empty;
        }
    }

    private static FileStream CreateSourceStream(string path)
    {
        return new FileStream(
            path,
            FileMode.Open,
            FileAccess.Read,
            FileShare.Read,
            DefaultBufferSize,
            FileOptions.Asynchronous | FileOptions.SequentialScan);
    }

    private static FileStream CreateTargetStream(string path)
    {
        return new FileStream(
            path,
            FileMode.CreateNew,
            FileAccess.Write,
            FileShare.None,
            DefaultBufferSize,
            FileOptions.Asynchronous | FileOptions.SequentialScan);
    }

    /// <summary>
    /// Adds a growing counter until the name is free: if "report.zip" and "report-(1).zip" both
    /// exist, the loop logs two warnings and returns "report-(2).zip".
    /// </summary>
    private string GetUniqueTargetPath(string baseName)
    {
        var desktop = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
        var path = Path.Combine(desktop, baseName + ZipExtension);
        var counter = 1;

        while (File.Exists(path))
        {
            _logger.LogWarning("File {name} already exists on the desktop and will not be overwritten.", path);

            path = Path.Combine(desktop, $"{baseName}-({counter}){ZipExtension}");
            counter++;
        }

        return path;
    }

    /// <summary>
    /// Any exception, such as a missing source file or an unreadable drive, yields false, so the
    /// caller reports it as insufficient space.
    /// </summary>
    private static bool HasSufficientDiskSpace(string sourceFilePath)
    {
        try
        {
            var fileLength = new FileInfo(sourceFilePath).Length;
            var desktop = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            var root = Path.GetPathRoot(desktop);

            // When the desktop path has no root, the check is skipped and the copy is attempted
            // anyway.
            return string.IsNullOrWhiteSpace(root)
                   || new DriveInfo(root).AvailableFreeSpace >= fileLength;
        }
        catch
        {
            return false;
        }
    }
}
