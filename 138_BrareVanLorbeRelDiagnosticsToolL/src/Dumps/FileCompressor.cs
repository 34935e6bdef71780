/*
 * GZip-compresses one file into another, overwriting any existing output, and reports progress in
 * 20 percent steps based on the input length.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.DiagnosticsTool.Logic.Dumps;

public class FileCompressor
{
    private const int DefaultCopyBufferSize = 8192;

    public async Task CompressAsync(string file, string outputFile, IProgress<int> progress, CancellationToken token)
    {
        using var fileStream = File.OpenRead(file);
        await CompressToFileAsync(fileStream, outputFile, progress, token);
    }

    private static async Task CompressToFileAsync(Stream inputStream, string outputFile, IProgress<int> progress,
        CancellationToken token)
    {
        // Declared before the GZipStream, so it is disposed after it. When disposed, the
        // GZipStream writes its final block into the file while it is still open.
        using var fileStream = File.Create(outputFile);
        using var compressedStream = new GZipStream(fileStream, CompressionMode.Compress);
        await CopyStream(inputStream, compressedStream, progress, token).ConfigureAwait(false);
    }

    private static async Task CopyStream(Stream input, Stream output, IProgress<int> progress, CancellationToken token)
    {
        var buffer = new byte[DefaultCopyBufferSize];
        // Each fifth of the input triggers a report. A 40960-byte file gives a step of 8192, so
        // each full 8192-byte read reports 20, 40, 60, 80 and 100.
        var stepSize = input.Length / 5;
        long currentBuffer = 0;
        var currentProgress = 0;
        int readBuffer;
        do
        {
            readBuffer = await input.ReadAsync(buffer, 0, buffer.Length, token).ConfigureAwait(false);
            await output.WriteAsync(buffer, 0, readBuffer, token).ConfigureAwait(false);
            currentBuffer += readBuffer;
            if (currentBuffer >= stepSize)
            {
                currentBuffer = 0;
                currentProgress += 20;
                progress.Report(currentProgress);
            }
        } while (readBuffer != 0);
    }
}
