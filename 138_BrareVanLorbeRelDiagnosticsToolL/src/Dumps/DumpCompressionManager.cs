/*
 * Compresses a dump file through FileCompressor and writes start, percentage and completion
 * messages to the log.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.DiagnosticsTool.Logic.Dumps;

public class DumpCompressionManager
{
    private readonly FileCompressor _fileCompressor;
    private readonly ILogger<DumpCompressionManager> _logger;

    public DumpCompressionManager(FileCompressor fileCompressor, ILogger<DumpCompressionManager> logger)
    {
        _fileCompressor = fileCompressor;
        _logger = logger;
    }

    public async Task CompressAsync(string dumpFile, string outputFile, CancellationToken token)
    {
        _logger.LogInformation("Compressing dump file to {outputFile}", outputFile);
        // Progress<int> runs the callback on the synchronization context captured here, or on the
        // thread pool when there is none, so log lines can lag behind the copy. The reported
        // values rise in steps of 20.
        var progress = new Progress<int>(p =>
        {
            _logger.LogInformation("Progress {p}%", p);
        });
        await _fileCompressor.CompressAsync(dumpFile, outputFile, progress, token);
        _logger.LogInformation("Done compressing dump file");
    }
}
