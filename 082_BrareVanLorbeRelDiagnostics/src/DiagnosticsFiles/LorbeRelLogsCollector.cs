/*
 * Gathers the application's own logs: .nwl and .log files from the app and service log folders,
 * and .log files from the updater folder. Every search drops sandboxmonitor.log and keeps up to
 * MaxFilesPerPattern files per name group. Updater logs are then copied under a BG- prefix, and
 * all results go to CombineFiles.
 */
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Diagnostics.Internal;

namespace BrareVan.LorbeRel.Diagnostics.DiagnosticsFiles;

public class LorbeRelLogsCollector : IDiagnosticsFiles
{
    private CopyService _copyService;
    private readonly string _appLogsFolder;
    private readonly string _serviceLogsFolder;
    private readonly string _updaterLogsFolder;
    private readonly LogFilesCollectionHelper _logFilesCollectionHelper;
    private readonly ILogger _logger;
    private const string NwlFilePattern = "*.nwl";
    private const string LogFilePattern = "*.log";

    public LorbeRelLogsCollector(
        string appLogsFolder,
        string serviceLogsFolder,
        string updaterLogsFolder,
        LogFilesCollectionHelper logFilesCollectionHelper,
        CopyService copyService,
        ILogger logger)
    {
        _copyService = copyService;
        _appLogsFolder = appLogsFolder;
        _serviceLogsFolder = serviceLogsFolder;
        _updaterLogsFolder = updaterLogsFolder;
        _logFilesCollectionHelper = logFilesCollectionHelper;
        _logger = logger;
    }

    public async Task<IEnumerable<string>> Files()
    {
        _logger.LogInformation("Collecting logs from LorbeRel folders: app [{app}], service [{service}], updater [{updater}].",
            _appLogsFolder, _serviceLogsFolder, _updaterLogsFolder);

        return _logFilesCollectionHelper.CombineFiles(
            CollectFilesBatchedByNamingScheme(_appLogsFolder, NwlFilePattern),
            CollectFilesBatchedByNamingScheme(_appLogsFolder, LogFilePattern),
            CollectFilesBatchedByNamingScheme(_serviceLogsFolder, NwlFilePattern),
            CollectFilesBatchedByNamingScheme(_serviceLogsFolder, LogFilePattern),
            await CollectPrefixedFilesBatchedByNamingScheme(_updaterLogsFolder, LogFilePattern));
    }

    /// <summary>
    /// Files are grouped by ExtractFileGroupName, so the cap applies to each group separately. Two
    /// log families with different group names in one folder each keep up to the cap instead of
    /// sharing it.
    /// </summary>
    private string[] CollectFilesBatchedByNamingScheme(string folder, string pattern) =>
        _logFilesCollectionHelper.CollectFiles(
            folder,
            pattern,
            files => files
                .Where(fi => !fi.Name.Equals("sandboxmonitor.log", StringComparison.OrdinalIgnoreCase))
                .ToLookup(fi => fi.Name.ExtractFileGroupName())
                .SelectMany(g => g.Take(LogFilesCollectionHelper.MaxFilesPerPattern)));

    /// <summary>
    /// The copies run concurrently. Task.WhenAll returns the copy paths in source-file order,
    /// exactly as TryCreateCopy returned them.
    /// </summary>
    private async Task<string[]> CollectPrefixedFilesBatchedByNamingScheme(string folder, string pattern) =>
        await Task.WhenAll(
            CollectFilesBatchedByNamingScheme(folder, pattern)
                .Select(originalFile =>
                        _copyService.TryCreateCopy(originalFile, "BG-" + Path.GetFileName(originalFile))));
}
