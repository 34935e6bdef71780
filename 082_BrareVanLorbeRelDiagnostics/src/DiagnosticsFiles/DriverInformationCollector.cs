/*
 * Builds a JSON list of installed drivers for the diagnostics bundle. Files asks IDriverLookup for
 * driver records and keeps only each one's module name and display name as DriverInformation.
 * WriteToTextFile then serializes that array into a fixed file name under a TemporaryFolder
 * created for the call. Any exception from the lookup is logged and yields an empty file list.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Liberation.OS.Drivers;
using BrareVan.Liberation.OS.FileSystem;
using BrareVan.LorbeRel.Diagnostics.DiagnosticsFiles.Contracts;
using BrareVan.LorbeRel.Diagnostics.Tracing;
using ILogger = Microsoft.Extensions.Logging.ILogger;

namespace BrareVan.LorbeRel.Diagnostics.DiagnosticsFiles;

public class DriverInformationCollector : IDiagnosticsFiles
{
    private const string CustomOutputFileName = "Installed driver information.json";

    private readonly ILogger<DriverInformationCollector> _logger;
    private readonly IDriverLookup _driverLookup;

    public DriverInformationCollector(IDriverLookup driverLookup, ILoggerFactory loggerFactory)
    {
        _logger = loggerFactory.CreateLogger<DriverInformationCollector>();
        _driverLookup = driverLookup;
    }

    public async Task<IEnumerable<string>> Files()
    {
        try
        {
            // ToArray runs the lookup here, inside the try, so a failing lookup is caught below
            // rather than when the file is written.
            var infos = _driverLookup
                .GetDriverInfo()
                .Select(x => new DriverInformation(x.ModuleName, x.DisplayName))
                .ToArray();
            var outputFile = await WriteToTextFile(infos);
            return [outputFile];
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed retrieve driver info");
            return [];
        }
    }

    private async Task<string> WriteToTextFile(DriverInformation[] driverInformation)
    {
        var tempFolder = new TemporaryFolder();
        var destination = Path.Combine(tempFolder.Path, CustomOutputFileName);

        try
        {
            // The stream is disposed when the method leaves this block, so the file is closed
            // before the caller receives the path.
            await using var stream = File.Create(destination);
            await System.Text.Json.JsonSerializer.SerializeAsync(stream, driverInformation);
            return destination;
        }
        catch (Exception ex)
        {
            // A write failure is logged and an empty string is returned instead of throwing.
            _logger.LogError(ex, "Failed to create {fullPath}", destination);
            return string.Empty;
        }
    }
}
