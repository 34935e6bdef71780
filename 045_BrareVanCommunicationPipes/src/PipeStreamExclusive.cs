using BrareVan.Communication.Pipes.Cancellation;
using BrareVan.Communication.Pipes.Common;
using BrareVan.Communication.Pipes.Trace;
using BrareVan.SecureData;
using System;
using System.IO.Pipes;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.Communication.Pipes;

/// <summary>
/// Class providing exclusive read access to the pipe between PipeStreamLock.AcquirePipeLockAsync and dispose
/// </summary>
public sealed class PipeStreamExclusive : IDisposable
{
    private readonly PipeStreamConnected _pipeConnected;

    public PipeStreamConnected PipeConnected => _pipeConnected;

    internal PipeStreamExclusive(in PipeStreamConnected pipeConnected)
    {
        _pipeConnected = pipeConnected;
    }

    /// <summary>
    /// Writes data to pipe asynchronously and waits for all of the data to be read from the other end.
    /// Does not check if the pipe is connected nor broken(cannot happen due to PipeStreamLock functionality).
    /// </summary>
    /// <param name="readWrite">Implementation of read write</param>
    /// <param name="timeouts">Timeout settings for writing to and draining the pipe</param>
    /// <param name="message"><see cref="PipeSerializable" /> message from which <see cref="PipeSerializable.Pack" /> result is written</param>
    /// <param name="ct">Cancellation token source for the operation</param>
    /// <returns><see cref="Unit" /> successful result or <see cref="PipeOperationException" /> exception if method setup failed</returns>
    public async Task<Result<Unit, PipeOperationException>> TryWriteDrain<TRequest>(IPrivateReadWrite readWrite, PipeTimeouts timeouts, TRequest message, CancellationToken ct)
    {
        // The write timeout is its own linked token, so a slow write cannot use up the drain
        // budget; disposing it releases the timer.
        using var ctsWrite = ct.WithTimeout(timeouts.TimeoutWrite);

        // The state is recorded before the call, so if the write hangs or throws, LastState shows
        // which step was running. The previous state is passed along as well.
        _pipeConnected.LastState = PipeStateInfo.FromState(PipeState.TryWrite, _pipeConnected.LastState);
        var writeResult = await readWrite.TryWrite(_pipeConnected.Stream, message, _pipeConnected.SetBrokenWriteRead, ctsWrite.Token).ConfigureAwait(false);

        // Success maps to null, so a non-null value means the write failed and the drain is
        // skipped.
        var writeException = writeResult.GetValueAs(_ => (PipeOperationException?)null, static e => e);
        if (writeException is not null)
        {
            return writeException;
        }
        // The drain timer starts only after the write finishes, so each phase gets its full
        // configured timeout. Both timeouts are still tied to the caller's ct.
        using var ctsDrain = ct.WithTimeout(timeouts.TimeoutDrain);
        _pipeConnected.LastState = PipeStateInfo.FromState(PipeState.TryDrain, _pipeConnected.LastState);
        // SetBrokenDrain is a different callback from the one the write uses, so a drain failure
        // is marked separately from a write or read failure.
        return await _pipeConnected.Stream.TryWaitForPipeDrain(_pipeConnected.SetBrokenDrain, PipeType.Private, ctsDrain.Token).ConfigureAwait(false);
    }

    /// <summary>
    /// Reads data from pipe exclusively.
    /// Does not check if the pipe is connected nor broken(cannot happen due to <see cref="PipeStreamLock" /> functionality).
    /// </summary>
    /// <param name="readWrite">Implementation of read write</param>
    /// <param name="ct">Cancellation token source for the operation</param>
    /// <returns>Returns data read as <see cref="TRequest" /> or <see cref="PipeOperationException" /> exception if method setup failed</returns>
    public async Task<Result<TRequest, PipeOperationException>> TryRead<TRequest>(IPrivateReadWrite readWrite, CancellationToken ct)
    {
        _pipeConnected.LastState = PipeStateInfo.FromState(PipeState.TryRead, _pipeConnected.LastState);
        // No timeout is added here. A read waits until the caller's ct is cancelled or data
        // arrives.
        return await readWrite.TryRead<TRequest>(_pipeConnected.Stream, _pipeConnected.SetBrokenWriteRead, ct).ConfigureAwait(false);
    }

    public void Dispose()
    {
        // Dispose releases the pipe for the next caller, so it must run exactly once per acquired
        // instance; a missed Dispose leaves the pipe held.
        _pipeConnected.Release();
    }
}
