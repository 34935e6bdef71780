/*
 * Gathers installer and setup logs from the user, Windows and system temp folders, plus the file
 * at the setup API log path. It copies each file through CopyService, sanitizes the copies and
 * hands the groups to CombineFiles. User temp files are matched against four name patterns and
 * deduplicated. Windows and system temp files use only the setup pattern, and their copies get a
 * folder-specific name prefix. Each pattern search is capped at
 * LogFilesCollectionHelper.MaxFilesPerPattern.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Liberation.OS.FileSystem;
using BrareVan.LorbeRel.Diagnostics.Internal;
using ILogger = Microsoft.Extensions.Logging.ILogger;

namespace BrareVan.LorbeRel.Diagnostics.DiagnosticsFiles;

public class InstallerLogsCollector : IDiagnosticsFiles
{
    /// <summary>
    /// These prefixes are added to copy names so that copies from the Windows and system temp
    /// folders get target names distinct from each other and from user temp copies.
    /// </summary>
    private const string UpdaterFilesInWindowsTempPrefix = "BGW-";

    private const string UpdaterFilesInSystemTempPrefix = "BGS-";
    private readonly string _setupApiLogPath;
    private readonly string _userTempFolder;
    private readonly string _windowsTempFolder;
    private readonly string _systemTempFolder;
    private readonly ILogger _logger;
    private readonly LogFilesCollectionHelper _logFilesCollectionHelper;
    private readonly CopyService _copyService;

    public InstallerLogsCollector(
        string userTempFolder,
        string windowsTempFolder,
        string systemTempFolder,
        string setupApiLogPath,
        LogFilesCollectionHelper logFilesCollectionHelper,
        CopyService copyService,
        ILogger logger)
    {
        _setupApiLogPath = setupApiLogPath;
        _userTempFolder = userTempFolder;
        _windowsTempFolder = windowsTempFolder;
        _systemTempFolder = systemTempFolder;
        _logger = logger;
        _logFilesCollectionHelper = logFilesCollectionHelper;
        _copyService = copyService;
    }

    private const string InstallerSetupFilePattern = "TelriRen*.log";

    private const string InstallerLauncherFilePattern = "TelriRenLauncher*.log";

    private const string InstallerWrapperFilePattern = "wrapper-telriren*.log";

    private const string SetupFilePattern = "Setup Log*.txt";

    public async Task<IEnumerable<string>> Files()
    {
        _logger.LogDebug(
            "Collecting logs from temporary folders: user [{user}], windows [{windowsTmp}], system [{systemTmp}]...",
            _userTempFolder, _windowsTempFolder, _systemTempFolder
        );

        // The installer pattern TelriRen*.log also matches TelriRenLauncher*.log, so a file such
        // as TelriRenLauncher1.log is found twice. Distinct with a case-insensitive comparer keeps
        // a single entry.
        var userTempFiles = CollectLogFiles(_userTempFolder, SetupFilePattern)
            .Concat(CollectLogFiles(_userTempFolder, InstallerSetupFilePattern))
            .Concat(CollectLogFiles(_userTempFolder, InstallerWrapperFilePattern))
            .Concat(CollectLogFiles(_userTempFolder, InstallerLauncherFilePattern))
            .Distinct(StringComparer.OrdinalIgnoreCase)
            .ToArray();

        // The awaits run one after another in argument order: the setup API log is copied first,
        // then the user temp, Windows temp and system temp files.
        return
            _logFilesCollectionHelper.CombineFiles(
                await CollectSanitizedSetupApiDevLog(),
                await CreateSanitizedCopies(userTempFiles, Path.GetFileName),
                await CollectSanitizedPrefixedLogFiles(_windowsTempFolder, SetupFilePattern,
                    UpdaterFilesInWindowsTempPrefix),
                await CollectSanitizedPrefixedLogFiles(_systemTempFolder, SetupFilePattern,
                    UpdaterFilesInSystemTempPrefix));
    }

    private async Task<List<string>> CollectSanitizedSetupApiDevLog()
    {
        if (HasLivedSetupApiLog())
        {
            return await CreateSanitizedCopies(new[] { _setupApiLogPath }, Path.GetFileName);
        }

        _logger.LogWarning("No such file found: {file}", _setupApiLogPath);
        return [];
    }

    /// <summary>
    /// Example: Setup Log 1.txt in the system temp folder is copied as BGS-Setup Log 1.txt.
    /// </summary>
    private async Task<List<string>> CollectSanitizedPrefixedLogFiles(string folder, string pattern, string prefix) =>
        await CreateSanitizedCopies(CollectLogFiles(folder, pattern), source => prefix + Path.GetFileName(source));

    private async Task<List<string>> CreateSanitizedCopies(
        string[] sourceFiles,
        Func<string, string> getTargetFileName)
    {
        var sanitizedFiles = new List<string>();

        foreach (string file in sourceFiles)
        {
            // TryCreateCopy signals a failed copy with a null or empty path; such files are
            // skipped and left out of the result.
            string copiedFile = await _copyService.TryCreateCopy(file, getTargetFileName(file));

            if (string.IsNullOrEmpty(copiedFile))
            {
                continue;
            }

            // Only the copy is passed to the sanitizer, so this code leaves the original log
            // unchanged.
            Sanitizer.SanitizeLog(copiedFile, _logger);
            sanitizedFiles.Add(copiedFile);
        }

        return sanitizedFiles;
    }

    private string[] CollectLogFiles(string folder, string pattern) =>
        _logFilesCollectionHelper.CollectFiles(
            folder,
            pattern,
            files => files.Take(LogFilesCollectionHelper.MaxFilesPerPattern));

    /// <summary>
    /// A blank path is rejected before File.Exists is called.
    /// </summary>
    private bool HasLivedSetupApiLog() =>
        !string.IsNullOrWhiteSpace(_setupApiLogPath)
        && File.Exists(_setupApiLogPath);
}
