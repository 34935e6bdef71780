/*
 * Exports the Windows Filtering Platform state with netsh into wfpRules.xml in the destination
 * folder, then masks user names in the XML. The export and the masking run together on a
 * thread-pool task wrapped in _logger.Time. The resulting path is the only file returned.
 */
using System.Diagnostics;
using System.Text.RegularExpressions;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Diagnostics.Tracing;

namespace BrareVan.LorbeRel.Diagnostics.DiagnosticsFiles;

public class WfpRulesCollector : IDiagnosticsFiles
{
    private const string TargetFileName = "wfpRules.xml";
    private const string UserFileNamePattern = @"(?<=\w+\\users\\)[^\\]+(?=\\.+)";
    private const string UserHostNamePattern = @"(?<=<username>)[^\\]+\\[^\\]+(?=</username>)";
    private const string SensitiveDataReplacement = "****";

    private readonly ILogger<WfpRulesCollector> _logger;
    private readonly string _destinationFolder;

    public WfpRulesCollector(ILogger<WfpRulesCollector> logger, string destinationFolder)
    {
        _logger = logger;
        _destinationFolder = destinationFolder;
    }

    public async Task<IEnumerable<string>> Files()
    {
        return [await _logger.Time("ExportWfpRules", ExportWfpRules)];
    }

    private async Task<string> ExportWfpRules()
    {
        var outputPath = Path.Combine(_destinationFolder, TargetFileName);

        await Task.Run(() =>
        {
            RunNetshProcess(outputPath);
            SanitizeLog(outputPath);
        });

        return outputPath;
    }

    private static void RunNetshProcess(string outputPath)
    {
        using var netshProcess = new Process
        {
            StartInfo = BuildProcessStartInfo(outputPath),
        };

        netshProcess.Start();
        // Waiting for exit ensures netsh has finished writing the file before SanitizeLog reads
        // it.
        netshProcess.WaitForExit();
    }

    private static ProcessStartInfo BuildProcessStartInfo(string outputPath)
    {
        var netshPath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.System),
            "netsh.exe");

        // UseShellExecute must be false for CreateNoWindow to take effect.
        return new ProcessStartInfo
        {
            FileName = netshPath,
            Arguments = $"wfp show state file=\"{outputPath}\"",
            CreateNoWindow = true,
            WindowStyle = ProcessWindowStyle.Hidden,
            UseShellExecute = false,
        };
    }

    private static void SanitizeLog(string filename)
    {
        var xmlText = File.ReadAllText(filename);
        var pattern = UserFileNamePattern + "|" + UserHostNamePattern;
        // Both patterns are joined into one alternation and matched case-insensitively, so Users
        // or USERS is masked as well.
        var sanitized = Regex.Replace(xmlText, pattern, SensitiveDataReplacement, RegexOptions.IgnoreCase);
        File.WriteAllText(filename, sanitized);
    }
}
