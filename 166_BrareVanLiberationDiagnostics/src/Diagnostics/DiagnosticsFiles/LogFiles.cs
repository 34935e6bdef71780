/*
 * Picks recent log files for a diagnostics bundle and masks user names inside some of them by
 * rewriting those files in place. Files() chains lazy searches, and its ToList runs them all, file
 * rewrites included. In the app, service and updater folders, GetFilenameLogPattern turns each
 * file name that fits LogFormat into a regex for its series, and FindLogs keeps up to three of the
 * newest recent files per series. The temp folders are searched for setup logs by wildcard
 * instead. The system setupapi.dev.log comes first, and Distinct drops paths that are found twice.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text.RegularExpressions;
using System;
using Microsoft.Extensions.Logging;
using MsLogging = Microsoft.Extensions.Logging;
using System.Threading.Tasks;

namespace BrareVan.Liberation.Diagnostics.Diagnostics.DiagnosticsFiles;

public class LogFiles : IDiagnosticsFiles
{
    /// <summary>
    /// Masks the user folder of a drive path into a profile, ignoring case: C:\Users\name\AppData
    /// becomes C:\Users\****\AppData.
    /// </summary>
    private const string SensitiveUserDataPattern = @"([A-Za-z]:\\Users\\)[^\\]+(\\)";
    private const string SensitiveDataReplacement = "$1****$2";
    /// <summary>
    /// Limit per log series or setup wildcard, not per folder.
    /// </summary>
    private const int CountPerPattern = 3;
    private const string DateFormatPattern = @"\d{4}-?\d{2}-?\d{2}";
    /// <summary>
    /// Appended to each series regex so that names may end in numeric parts such as .1 after the
    /// date and suffix.
    /// </summary>
    private const string FilenameEndStringPattern = @"(\.\d*)*$";

    private const string NwlFilePattern = "*.nwl";
    private const string LogFilePattern = "*.log";
    private const string SetupFilePattern = "Setup Log*.txt";

    /// <summary>
    /// Group 1 is greedy, so the prefix runs up to the last dash followed by a 4-2-2 digit date;
    /// group 2 holds only the last dash-word after the date. Names without such a date add no
    /// series and are not collected from these folders.
    /// </summary>
    private static readonly Regex LogFormat =
        new Regex(@"^(.*)-\d{4}-?\d{2}-?\d{2}(-\w+)*");

    private readonly string _appLogsFolder;
    private readonly string _serviceLogsFolder;
    private readonly string _userTempFolder;
    private readonly string _systemTempFolder;
    private readonly string _updaterLogsFolder;
    private readonly MsLogging.ILogger<LogFiles> _logger;

    public LogFiles(
        string appLogsFolder,
        string serviceLogsFolder,
        string userTempFolder,
        string systemTempFolder,
        string updaterLogsFolder,
        MsLogging.ILogger<LogFiles> logger)
    {
        _appLogsFolder = appLogsFolder;
        _serviceLogsFolder = serviceLogsFolder;
        _userTempFolder = userTempFolder;
        _systemTempFolder = systemTempFolder;
        _updaterLogsFolder = updaterLogsFolder;
        _logger = logger;
    }

    public async Task<IEnumerable<string>> Files()
    {
        _logger.LogDebug(
            "Collecting logs from Lorberel folders: app [{app}], service [{service}], updater [{updater}]. Temporary folders: [{userTmp}], [{systemTmp}]...",
            _appLogsFolder, _serviceLogsFolder, _updaterLogsFolder, _userTempFolder, _systemTempFolder);

        // ToList forces every lazy search now, so the sanitizing rewrites happen inside this call;
        // the order decides which duplicate Distinct keeps.
        var collected = FindSetupApiDevLog().Concat(
                IncludePatternsPerType(_appLogsFolder, CountPerPattern, NwlFilePattern)).Concat(
                IncludePatternsPerType(_appLogsFolder, CountPerPattern, LogFilePattern)).Concat(
                IncludePatternsPerType(_serviceLogsFolder, CountPerPattern, NwlFilePattern)).Concat(
                IncludePatternsPerType(_serviceLogsFolder, CountPerPattern, LogFilePattern)).Concat(
            IncludePatternsPerType(_updaterLogsFolder, CountPerPattern, LogFilePattern)).Concat(
                FindLogs(_userTempFolder, CountPerPattern,
                    filenamePattern: SetupFilePattern)).Concat(
                FindLogs(_systemTempFolder, CountPerPattern,
                    filenamePattern: SetupFilePattern)).Distinct().ToList();

        if (!collected.Any())
        {
            _logger.LogWarning("No log files collected");
        }

        return collected;
    }

    private
        IEnumerable<string> IncludePatternsPerType(string folder, int countPerPattern,
            string extension)
    {
        // Files of one series give identical patterns; Distinct keeps each series from being
        // searched and returned more than once.
        var distinctPatterns = GetFilenameLogPattern(folder, extension)
            .Distinct();
        foreach (var pattern in distinctPatterns)
        {
            foreach (var matched in FindLogs(folder, countPerPattern, pattern, extension))
            {
                yield return matched;
            }
        }
    }

    private IEnumerable<string> GetFilenameLogPattern(string folder, string extension)
    {
        var files = FindLogsFileInfo(folder, extension);
        foreach (var file in files)
        {
            var matches = LogFormat.Matches(file.Name);
            if (matches.Count == 1)
            {
                var groups = matches[0].Groups;
                // In another case, svc-11112233.log gives svc with an empty group 2, so the regex
                // svc-\d{4}-?\d{2}-?\d{2}(\.\d*)*$ also matches other names without extension in
                // that series.
                yield return
                    // Example: lorberel-20210110-1.nwl
                    // Group 1: "lorberel", Group 2: "-1"
                    groups[1].Value +
                    "-" + DateFormatPattern + groups[2].Value + "" + FilenameEndStringPattern;
            }
        }
    }

    private IEnumerable<string> FindSetupApiDevLog()
    {
        var setupApiFilename = GetSetupApiLogPath();
        if (string.IsNullOrEmpty(setupApiFilename) || !File.Exists(setupApiFilename))
        {
            yield break;
        }

        // The file is rewritten in place whenever this sequence is enumerated, before its path is
        // returned.
        SanitizeLog(setupApiFilename);
        yield return setupApiFilename;
    }

    private string GetSetupApiLogPath()
    {
        const string setupApiFilename = "setupapi.dev.log";
        var windowsPath = "";
        try
        {
            var devLogsDirectory = Path.Combine("inf", setupApiFilename);
            windowsPath =
                Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.Windows),
                    devLogsDirectory);
        }
        catch (Exception e)
        {
            // The path stays empty on failure, which FindSetupApiDevLog treats as no file.
            _logger.LogError(e,
                "Failed to create path to file: {setupApiFilename}", setupApiFilename);
        }

        return windowsPath;
    }

    private IEnumerable<string> FindLogs(string folder, int filesCount, string filenamePattern,
        string? extension = null)
    {
        // CreationTime.Date truncates to midnight, so a file qualifies if its creation day started
        // less than 48 hours ago. A file created yesterday at 23:00, with now at 10:00, gives 34
        // hours and is kept; one created two days earlier gives 58 hours and is dropped.
        var files = FindLogsFileInfo(folder, filenamePattern, extension)
            .Where(f => (DateTime.Now - f.CreationTime.Date).TotalHours < 48);

        // Files are ranked newest last write first and cut to filesCount full paths.
        return files.OrderByDescending(f => f.LastWriteTime).Take(filesCount)
            .Select(x => x.FullName);
    }

    private IEnumerable<FileInfo> FindLogsFileInfo(string folder, string filenamePattern,
        string? extension = null)
    {
        IEnumerable<string> foundFiles;
        // With an extension, the folder is listed by that wildcard and each name without extension
        // must match the series regex; without one, filenamePattern itself is the wildcard.
        if (extension != null)
        {
            foundFiles = DirectoryEnumerator
                .GetFiles(folder, extension)
                .Where(f => new Regex(filenamePattern)
                    .IsMatch(Path.GetFileNameWithoutExtension(f)));
        }
        else
        {
            foundFiles = DirectoryEnumerator.GetFiles(folder, filenamePattern);
        }

        foreach (var filePath in foundFiles)
        {
            // Paths that FileInfo rejects are skipped, not fatal.
            if (TestFile(filePath, out FileInfo fileInfo))
            {
                // Only temporary setup logs are rewritten here, and only after their times are
                // read, so the ranking keeps the old times. Other logs are returned as they are.
                if (filenamePattern == SetupFilePattern)
                {
                    fileInfo.Refresh();
                    SanitizeLog(filePath);
                }

                yield return fileInfo;
            }
        }
    }


    private static bool TestFile(string filePath, out FileInfo fileInfo)
    {
        try
        {
            fileInfo = new FileInfo(filePath);
            return true;
        }
        catch
        {
            fileInfo = null;
            return false;
        }
    }

    private void SanitizeLog(string filename)
    {
        try
        {
            // A read or write failure is only logged; the caller still returns the path.
            var data = Regex.Replace(File.ReadAllText(filename),
                SensitiveUserDataPattern, SensitiveDataReplacement, RegexOptions.IgnoreCase);
            File.WriteAllText(filename, data);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Sanitization failed for file: [{filename}]", filename);
        }
    }
}
