/*
 * Builds a zip file at a destination path, adding one entry per source file named by its file name
 * alone and compressed at the smallest size. The constructor creates or truncates the destination
 * file. TryAddToArchive stops at the first file that fails, logs it and returns false; entries
 * already written stay in the archive.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;

namespace BrareVan.LorbeRel.Diagnostics.Internal;

public class FileArchive : IDisposable
{
    private readonly ZipArchive _archive;
    private readonly Stream _stream;
    private readonly ILogger<FileArchive> _logger;

    public FileArchive(string destination, ILogger<FileArchive> logger)
    {
        _stream = new FileStream(destination, FileMode.Create);
        // leaveOpen is true, so the archive never closes _stream itself, and Dispose must close
        // both.
        _archive = new ZipArchive(_stream, ZipArchiveMode.Create, true);
        _logger = logger;
    }

    public async Task<bool> TryAddToArchive(IEnumerable<string> filesToInclude)
    {
        _logger.LogInformation("Compressing diagnostics files to archive...");
        try
        {
            foreach (var fileToInclude in filesToInclude)
            {
                await AddSingleFile(fileToInclude);
            }

            return true;
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Failed to add files to the archive");
        }

        return false;
    }

    private async Task AddSingleFile(string fileToAdd)
    {
        try
        {
            // FileShare.ReadWrite lets files that other processes are still writing, such as logs,
            // be read.
            using var sourceStream = new FileStream(fileToAdd, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            // Entry names drop the folder, so "a\\x.log" and "b\\x.log" both become entries named
            // "x.log".
            using var targetStream = _archive.CreateEntry(Path.GetFileName(fileToAdd), CompressionLevel.SmallestSize).Open();
            await sourceStream.CopyToAsync(targetStream).ConfigureAwait(false);
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Failed to add {fileToAdd} to the archive", fileToAdd);
            throw;
        }
    }

    public void Dispose()
    {
        // The archive is disposed first so it can write the zip's central directory into the
        // stream before the stream is closed.
        _archive.Dispose();
        _stream.Dispose();
    }
}
