/*
 * Exposes a JalnoTec native connection as an async-only, non-seekable Stream. Reads and writes
 * each pass through their own AsyncLock, so one read and one write may run at once, but never two
 * of the same kind. Cancellation does not reach the native calls directly. Instead, a registered
 * callback shuts the connection down on another thread, and the catch blocks then raise
 * OperationCanceledException for any failure that follows. PanicException failures are reported to
 * the shared IJalnoTecGate.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging.Abstractions;
using BrareVan.LorbeRel.Common.Concurrency;
using BrareVan.LorbeRel.Common.Extensions;
using uniffi.jalnotec;

namespace BrareVan.LorbeRel.JalnoTec.Internal;

internal sealed class JalnoTecStream : Stream
{
    private readonly IJalnoTecConnection _connection;
    private readonly IJalnoTecGate _gate;
    private readonly AsyncLock _readGate;
    private readonly AsyncLock _writeGate;
    private volatile bool _disposed;

    public JalnoTecStream(IJalnoTecConnection connection, IJalnoTecGate gate)
    {
        _connection = connection;
        _gate = gate;
        _readGate = new AsyncLock();
        _writeGate = new AsyncLock();
    }

    public override bool CanRead => true;
    public override bool CanSeek => false;
    public override bool CanWrite => true;
    public override long Length => throw new NotSupportedException();
    public override long Position
    {
        get => throw new NotSupportedException();
        set => throw new NotSupportedException();
    }

    public override async ValueTask<int> ReadAsync(Memory<byte> buffer, CancellationToken cancellationToken = default)
    {
        ThrowIfDisposed();
        using var releaseLock = await _readGate.LockAsync(cancellationToken).ConfigureAwait(false);
        try
        {
            // The native read takes no token, so this registration is how cancellation reaches it;
            // the registration is disposed when the read ends.
            await using var registration = cancellationToken.Register(RequestShutdown);
            var length = buffer.Length;
            // Requests at most the buffer's length. A zero-length buffer still makes the native
            // call before returning 0.
            var bytes = await _connection.ReadAsync((uint)length).ConfigureAwait(false);
            if (length == 0)
            {
                return 0;
            }

            bytes.CopyTo(buffer);
            return bytes.Length;
        }
        catch (JalnoTecException.ConnectionClosed) when (!cancellationToken.IsCancellationRequested)
        {
            return 0;
        }
        catch (ObjectDisposedException) when (!cancellationToken.IsCancellationRequested)
        {
            return 0;
        }
        catch (Exception exception)
        {
            RecordPanic(exception);
            // Cancellation takes priority over wrapping, so callers see OperationCanceledException
            // rather than EncryptedDnsStreamException.
            cancellationToken.ThrowIfCancellationRequested();
            throw new EncryptedDnsStreamException("Encrypted DNS stream read failed", exception);
        }
    }

    public override async ValueTask WriteAsync(ReadOnlyMemory<byte> buffer,
        CancellationToken cancellationToken = default)
    {
        ThrowIfDisposed();
        using var releaseLock = await _writeGate.LockAsync(cancellationToken).ConfigureAwait(false);
        try
        {
            await using (cancellationToken.Register(RequestShutdown))
            {
                // ToArray copies the caller's bytes into an array that WriteAll can slice.
                await WriteAll(buffer.ToArray()).ConfigureAwait(false);
            }
        }
        catch (Exception exception)
        {
            RecordPanic(exception);
            cancellationToken.ThrowIfCancellationRequested();
            throw new EncryptedDnsStreamException("Encrypted DNS stream write failed", exception);
        }
    }

    public override int Read(byte[] buffer, int offset, int count) =>
        throw new NotSupportedException("Encrypted DNS stream reads are async-only; use ReadAsync");

    public override void Write(byte[] buffer, int offset, int count) =>
        throw new NotSupportedException("Encrypted DNS stream writes are async-only; use WriteAsync");

    public override Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken) =>
        ReadAsync(buffer.AsMemory(offset, count), cancellationToken).AsTask();

    public override Task WriteAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken) =>
        WriteAsync(buffer.AsMemory(offset, count), cancellationToken).AsTask();

    /// <summary>
    /// This class buffers nothing, so flushing has nothing to do.
    /// </summary>
    public override void Flush()
    {
    }

    public override Task FlushAsync(CancellationToken cancellationToken) => Task.CompletedTask;

    public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();

    public override void SetLength(long value) => throw new NotSupportedException();

    /// <summary>
    /// The stream is marked disposed before shutdown, so new reads and writes fail with
    /// ObjectDisposedException; shutdown runs before the native connection is disposed.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && !_disposed)
        {
            _disposed = true;
            ShutdownConnection();
            _connection.Dispose();
        }

        base.Dispose(disposing);
    }

    private async Task WriteAll(byte[] data)
    {
        // Loops because a write may report fewer bytes than offered. With 10 bytes and a first
        // write returning 4, the next call sends the remaining 6 as a new array.
        var written = 0;
        while (written < data.Length)
        {
            var chunk = written == 0 ? data : data[written..];
            var count = await _connection.WriteAsync(chunk).ConfigureAwait(false);
            if (count == 0)
            {
                // Without this check, a zero count would loop forever.
                throw new IOException("Encrypted DNS stream write made no progress");
            }

            written += (int)count;
        }
    }

    /// <summary>
    /// Runs the shutdown on a long-running task that is not awaited; the task is passed to
    /// SafeIgnore with a null logger.
    /// </summary>
    private void RequestShutdown()
    {
        // Native shutdown must never block a cancellation callback.
        Task.Factory.StartNew(ShutdownConnection,
            CancellationToken.None,
            TaskCreationOptions.LongRunning,
            TaskScheduler.Default).SafeIgnore(NullLogger.Instance);
    }

    private void ShutdownConnection()
    {
        try
        {
            _connection.Shutdown();
        }
        catch (Exception exception)
        {
            RecordPanic(exception);
        }
    }

    /// <summary>
    /// Only PanicException is recorded on the gate; other exceptions are left alone here.
    /// </summary>
    private void RecordPanic(Exception exception)
    {
        if (exception is PanicException)
        {
            _gate.RecordPanic();
        }
    }

    private void ThrowIfDisposed() => ObjectDisposedException.ThrowIf(_disposed, this);
}
