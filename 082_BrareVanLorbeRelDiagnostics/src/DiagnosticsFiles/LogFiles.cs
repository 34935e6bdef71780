    /*
     * Gathers recent diagnostic log files from the app, service, updater and temp folders, plus a
     * setup API log, into one deduplicated list of full paths. Files builds eleven sources: the
     * setup API log, five folder and pattern batches grouped by naming scheme, and five installer
     * batches. Each batch lists matching files through DirectoryEnumerator, keeps those recent
     * within 48 hours in sorted order, and caps them at three per group or per pattern. A folder
     * error is logged and turns into an empty batch. Setup logs are sanitized in place before
     * their paths are returned.
     */
    namespace BrareVan.LorbeRel.Diagnostics.DiagnosticsFiles;

    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using Microsoft.Extensions.Logging;
    using BrareVan.LorbeRel.Diagnostics;
    using BrareVan.LorbeRel.Diagnostics.Internal;

    public class LogFiles : IDiagnosticsFiles
    {
        private readonly string _appLogsFolder;
        private readonly string _serviceLogsFolder;
        private readonly string _userTempFolder;
        private readonly string _systemTempFolder;
        private readonly string _updaterLogsFolder;
        private readonly string _setupApiLogPath;
        private readonly ILogger<LogFiles> _logger;

        /// <summary>
        /// Age limit in hours passed to IsRecent; older files are left out of every batch.
        /// </summary>
        internal const double HoursToConsiderFileRecent = 48d;

        internal const string SetupFilePattern = @"Setup Log*.txt";
        /// <summary>
        /// Maximum files kept per name group in the naming-scheme batches and per pattern in the
        /// installer batches.
        /// </summary>
        internal const int CountPerPattern = 3;

        private const string NwlFilePattern = @"*.nwl";
        private const string LogFilePattern = @"*.log";
        private const string InstallerSetupFilePattern = @"TelriRen*.log";
        private const string InstallerLauncherFilePattern = @"TelriRenLauncher*.log";
        private const string InstallerWrapperFilePattern = @"wrapper-telriren*.log";

        public LogFiles(
            string appLogsFolder,
            string serviceLogsFolder,
            string userTempFolder,
            string systemTempFolder,
            string updaterLogsFolder,
            string setupApiLogPath,
            ILogger<LogFiles> logger)
        {
            _appLogsFolder = appLogsFolder;
            _serviceLogsFolder = serviceLogsFolder;
            _userTempFolder = userTempFolder;
            _systemTempFolder = systemTempFolder;
            _updaterLogsFolder = updaterLogsFolder;
            _logger = logger;
            _setupApiLogPath = setupApiLogPath;
        }

        /// <summary>
        /// Nothing is awaited, so all collection runs synchronously on the caller's thread before
        /// the completed task is returned.
        /// </summary>
        public async Task<IEnumerable<string>> Files()
        {
            _logger.LogDebug(
                "Collecting logs from Lorberel folders: app [{app}], service [{service}], updater [{updater}]. Temporary folders: [{userTmp}], [{systemTmp}]...",
                _appLogsFolder,
                _serviceLogsFolder,
                _updaterLogsFolder,
                _userTempFolder,
                _systemTempFolder);
            // The batch calls run while the array is built, but the setup API iterator only runs,
            // and sanitizes, when SelectMany enumerates it during ToArray. Distinct drops repeated
            // paths: TelriRen*.log also matches TelriRenLauncher*.log files, and equal user and
            // system temp folders would list the same Setup Log files twice.
            var filesToInclude = new[]
                {
                    CollectSanitizedSetupApiDevLog(),
                    CollectFilesBatchedByNamingScheme(_appLogsFolder, NwlFilePattern),
                    CollectFilesBatchedByNamingScheme(_appLogsFolder, LogFilePattern),
                    CollectFilesBatchedByNamingScheme(_serviceLogsFolder, NwlFilePattern),
                    CollectFilesBatchedByNamingScheme(_serviceLogsFolder, LogFilePattern),
                    CollectFilesBatchedByNamingScheme(_updaterLogsFolder, LogFilePattern),
                    CollectInstallerLogs(_userTempFolder, SetupFilePattern),
                    CollectInstallerLogs(_userTempFolder, InstallerSetupFilePattern),
                    CollectInstallerLogs(_userTempFolder, InstallerWrapperFilePattern),
                    CollectInstallerLogs(_userTempFolder, InstallerLauncherFilePattern),
                    CollectInstallerLogs(_systemTempFolder, SetupFilePattern)
                }.SelectMany(x => x)
                .Distinct()
                .ToArray();

            // An empty result only produces a warning; the empty array is still returned.
            if (filesToInclude.Length == 0)
            {
                _logger.LogWarning("No log files collected!");
            }

            return filesToInclude;
        }

        /// <summary>
        /// There is no try/catch here, so unlike in the folder batches, an exception from
        /// Sanitizer.SanitizeLog propagates out of Files.
        /// </summary>
        private IEnumerable<string> CollectSanitizedSetupApiDevLog()
        {
            // A null or blank path is also reported as missing, with that value in the warning.
            if (string.IsNullOrWhiteSpace(_setupApiLogPath) || !File.Exists(_setupApiLogPath))
            {
                _logger.LogWarning("No such file found: {file}", _setupApiLogPath);
                yield break;
            }

            Sanitizer.SanitizeLog(_setupApiLogPath, _logger);

            yield return _setupApiLogPath;
        }

        private string[] CollectFilesBatchedByNamingScheme(string folder, string pattern)
        {
            string[] files;

            try
            {
                // ToLookup keeps the sorted order inside each group, so Take keeps the first three
                // files for each ExtractFileGroupName key. For example, five files sharing one key
                // and two sharing another yield 3 + 2 = 5 paths.
                files = GetRecentFilesSorted(folder, pattern)
                    .ToLookup(fi => fi.Name.ExtractFileGroupName())
                    .SelectMany(g => g.Take(CountPerPattern))
                    .ToFullNames();
            }
            catch (Exception ex)
            {
                // Any failure while listing or inspecting files discards this whole batch, but the
                // other sources in Files still run.
                _logger.LogError(ex, "Error collecting files from {folder} with pattern {pattern}", folder, pattern);
                return [];
            }

            LogCollectedFiles(files);

            return files;
        }

        private string[] CollectInstallerLogs(string folder, string pattern)
        {
            string[] files;

            try
            {
                // Unlike the naming-scheme batches, the cap applies to the pattern as a whole, so
                // seven matches give only the first three.
                files = GetRecentFilesSorted(folder, pattern)
                    .Take(CountPerPattern)
                    .ToFullNames();
                // Sanitizing sits inside the try, so a failure on one file drops the entire batch,
                // including files that were already rewritten.
                SanitizeSetupLogs(pattern, files);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error collecting files from {folder} with pattern {pattern}", folder, pattern);
                return [];
            }

            LogCollectedFiles(files);

            return files;
        }

        private static IEnumerable<FileInfo> GetRecentFilesSorted(string folder, string pattern)
        {
            // A blank or missing folder gives an empty sequence rather than an error.
            return string.IsNullOrWhiteSpace(folder) || !Directory.Exists(folder)
                ? []
                : DirectoryEnumerator.GetFiles(folder, pattern)
                    .ToFileInfo()
                    .Where(f => f.IsRecent(HoursToConsiderFileRecent))
                    .SortByMostRecentWrite();
        }

        private void SanitizeSetupLogs(string pattern, string[] files)
        {
            // Only the Setup Log*.txt batches are rewritten; TelriRen, launcher and wrapper logs
            // are returned unchanged.
            if (pattern != SetupFilePattern)
            {
                return;
            }

            foreach (var file in files)
            {
                Sanitizer.SanitizeLog(file, _logger);
            }
        }

        private void LogCollectedFiles(string[] collectedFiles)
        {
            // Empty batches are skipped, so the debug log lists only the sources that contributed
            // files.
            if (collectedFiles.Length != 0)
            {
                _logger.LogDebug("Collected following files: {files}", string.Join(",\n", collectedFiles));
            }
        }
    }
