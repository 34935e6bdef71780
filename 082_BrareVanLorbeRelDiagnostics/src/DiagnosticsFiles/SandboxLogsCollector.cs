/*
 * Collects sandbox logs: the driver runtime log at a configured path, plus sandbox-setup-*.log
 * files from the user and system temp folders. Each file is copied through CopyService and the
 * copy is sanitized. The three groups go to CombineFiles in that order.
 */
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Diagnostics.Internal;

namespace BrareVan.LorbeRel.Diagnostics.DiagnosticsFiles;

public class SandboxLogsCollector : IDiagnosticsFiles
{
    private readonly string _driverRuntimeLogPath;
    private readonly string _userTempFolder;
    private readonly string _systemTempFolder;
    private readonly LogFilesCollectionHelper _logFilesCollectionHelper;
    private readonly CopyService _copyService;
    private readonly ILogger _logger;

    public const string SetupFilePattern = "sandbox-setup-*.log";

    public SandboxLogsCollector(
        string driverRuntimeLogPath,
        string userTempFolder,
        string systemTempFolder,
        LogFilesCollectionHelper logFilesCollectionHelper,
        CopyService copyService,
        ILogger logger)
    {
        _driverRuntimeLogPath = driverRuntimeLogPath;
        _userTempFolder = userTempFolder;
        _systemTempFolder = systemTempFolder;
        _logFilesCollectionHelper = logFilesCollectionHelper;
        _copyService = copyService;
        _logger = logger;
    }

    public async Task<IEnumerable<string>> Files()
    {
        _logger.LogDebug(
            "Collecting sandbox logs: driver runtime [{driverLog}], user temp [{userTemp}], system temp [{systemTemp}]...",
            _driverRuntimeLogPath, _userTempFolder, _systemTempFolder);

        // The prefix gives system temp copies names distinct from user temp copies; for example,
        // sandbox-setup-1.log is copied as BG-sandbox-setup-1.log.
        return _logFilesCollectionHelper.CombineFiles(
            await CollectDriverRuntimeLog(),
            await CollectSanitizedCopies(_userTempFolder, SetupFilePattern, Path.GetFileName),
            await CollectSanitizedCopies(_systemTempFolder, SetupFilePattern, source => "BG-" + Path.GetFileName(source)));
    }

    private async Task<List<string>> CollectDriverRuntimeLog()
    {
        // A blank or missing path is only logged as a warning. It yields an empty group instead of
        // failing the whole collection.
        if (string.IsNullOrWhiteSpace(_driverRuntimeLogPath) || !File.Exists(_driverRuntimeLogPath))
        {
            _logger.LogWarning("Sandbox driver runtime log not found: {file}", _driverRuntimeLogPath);
            return [];
        }

        // The runtime log is sanitized as UTF-16 (Encoding.Unicode). The setup logs pass no
        // encoding and keep the sanitizer's default.
        return await CreateSanitizedCopies([_driverRuntimeLogPath], Path.GetFileName, encoding: System.Text.Encoding.Unicode);
    }

    private async Task<List<string>> CollectSanitizedCopies(
        string folder,
        string pattern,
        Func<string, string> getTargetFileName) =>
        await CreateSanitizedCopies(CollectLogFiles(folder, pattern), getTargetFileName);

    private async Task<List<string>> CreateSanitizedCopies(
        string[] sourceFiles,
        Func<string, string> getTargetFileName,
        System.Text.Encoding encoding = null)
    {
        var sanitizedFiles = new List<string>();

        foreach (string file in sourceFiles)
        {
            // Files whose copy fails, signalled by a null or empty path, are skipped. The source
            // file itself is never handed to the sanitizer.
            string copiedFile = await _copyService.TryCreateCopy(file, getTargetFileName(file));

            if (string.IsNullOrEmpty(copiedFile))
            {
                continue;
            }

            Sanitizer.SanitizeLog(copiedFile, _logger, encoding);
            sanitizedFiles.Add(copiedFile);
        }

        return sanitizedFiles;
    }

    /// <summary>
    /// The cap applies to each folder-and-pattern search, so each temp folder contributes up to
    /// MaxFilesPerPattern files.
    /// </summary>
    private string[] CollectLogFiles(string folder, string pattern) =>
        _logFilesCollectionHelper.CollectFiles(
            folder,
            pattern,
            files => files.Take(LogFilesCollectionHelper.MaxFilesPerPattern));
}
