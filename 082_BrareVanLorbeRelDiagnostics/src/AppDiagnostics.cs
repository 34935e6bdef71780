/*
 * Gathers the file paths listed by every registered diagnostics provider and packs them into one
 * timestamped zip archive in a given folder. CreateArchive builds the path and its folder, awaits
 * all providers concurrently, then checks free disk space before writing. Each stage is wrapped in
 * the logger's Time helper under the stage's name.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Diagnostics.Internal;
using BrareVan.LorbeRel.Diagnostics.Tracing;

namespace BrareVan.LorbeRel.Diagnostics
{
    public class AppDiagnostics
    {
        private readonly IEnumerable<IDiagnosticsFiles> _diagnosticsFiles;
        private readonly ILoggerFactory _loggerFactory;
        private readonly ILogger<AppDiagnostics> _logger;

        public AppDiagnostics(IEnumerable<IDiagnosticsFiles> diagnosticsFiles,
            ILoggerFactory loggerFactory)
        {
            _diagnosticsFiles = diagnosticsFiles;
            _loggerFactory = loggerFactory;
            _logger = loggerFactory.CreateLogger<AppDiagnostics>();
        }

        /// <summary>
        /// Returns string.Empty instead of throwing when the space check or archive write fails, so
        /// callers must test for an empty result.
        /// </summary>
        public async Task<string> CreateArchive(string destinationFolder)
        {
            string archiveDestination = _logger.Time(nameof(CreateArchivePath), CreateArchivePath,
                destinationFolder);
            string[] filesToCollect = await CollectDiagnosticsFiles();
            return await _logger.Time(nameof(TryCreateDiagnosticsArchive), TryCreateDiagnosticsArchive,
                archiveDestination, filesToCollect)
                ? archiveDestination
                : string.Empty;
        }

        private static string CreateArchivePath(string destinationFolder)
        {
            // Names are unique only to the second, so two calls within one second get the same
            // path.
            string dateTimeSuffix = $"{DateTime.Now:yyyy-MM-dd_HH-mm-ss}-logs.zip";
            string archivePath = Path.Combine(destinationFolder, dateTimeSuffix);
            EnsureDirectoryExists(archivePath);
            return archivePath;
        }

        private static void EnsureDirectoryExists(string path)
        {
            // Yields the destination folder; CreateDirectory builds missing parents and does
            // nothing if it already exists.
            string? fullPath = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(fullPath))
            {
                Directory.CreateDirectory(fullPath);
            }
        }

        public async Task<string[]> CollectDiagnosticsFiles()
        {
            // Task.WhenAll keeps provider order, so files come out grouped by provider, with
            // duplicates kept.
            IEnumerable<IEnumerable<string>> results = await Task.WhenAll(
                _diagnosticsFiles.Select(async diagnosticFile =>
                    await _logger.Time(diagnosticFile.GetType().Name,
                        diagnosticFile.Files)));

            return results.SelectMany(f => f).ToArray();
        }

        private async Task<bool> TryCreateDiagnosticsArchive(string archiveDestination, string[] filesToCollect)
        {
            // Checked before the FileArchive opens, so no archive file is created when space runs
            // short.
            if (HasSufficientDiskSpace(archiveDestination, filesToCollect))
            {
                using var archive = new FileArchive(archiveDestination,
                    _loggerFactory.CreateLogger<FileArchive>());
                return await archive.TryAddToArchive(filesToCollect);
            }

            _logger.LogError("Diagnostics files collection failed due to insufficient disk space.");
            return false;
        }

        private bool HasSufficientDiskSpace(string zipFilePath, string[] filesToInclude)
        {
            long totalFileSize = 0;

            foreach (string file in filesToInclude)
            {
                // The uncompressed total serves as the space needed, a conservative bound for a
                // zip.
                totalFileSize += new FileInfo(file).Length;
            }

            _logger.LogInformation("Total size of uncompressed diagnostics files: {size}", totalFileSize.ToReadableFileSize());

            string? driveRoot = Path.GetPathRoot(zipFilePath);
            // A relative destination such as "logs" has an empty root, so the check is skipped and
            // passes.
            if (string.IsNullOrWhiteSpace(driveRoot))
            {
                return true;
            }

            var drive = new DriveInfo(driveRoot);
            return drive.AvailableFreeSpace >= totalFileSize;
        }
    }
}
