/*
 * Appends text to a file through a StreamWriter over a FileStream, with shared read/write access
 * so other handles can use the file meanwhile; both dispose paths flush the writer before
 * releasing the stream.
 */
using System;
using System.IO;
using System.Threading.Tasks;

namespace BrareVan.AppHost.Logging.IO;

internal class AsyncFileWriter : IDisposable, IAsyncDisposable
{
    private readonly FileStream _fileStream;
    private readonly StreamWriter _writer;

    public AsyncFileWriter(string fileName)
    {
        // FileMode.Append creates the file if it is missing and puts every write at its end.
        _fileStream = File.Open(fileName, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
        _writer = new StreamWriter(_fileStream);
    }

    public async Task Write(string text)
    {
        await _writer.WriteAsync(text);
    }

    public async Task WriteLine(string text)
    {
        await _writer.WriteLineAsync(text);
    }

    public void Dispose()
    {
        _writer.Flush();
        _writer.Dispose();
        _fileStream.Close();
        _fileStream.Dispose();
    }

    public async ValueTask DisposeAsync()
    {
        await _writer.FlushAsync().ConfigureAwait(false);
        await _writer.DisposeAsync().ConfigureAwait(false);
        _fileStream.Close();
        await _fileStream.DisposeAsync().ConfigureAwait(false);
    }
}
