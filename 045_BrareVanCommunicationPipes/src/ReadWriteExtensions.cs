/*
 * Wraps a single pipe write or read in a Result, so callers get either the value or a
 * PipeOperationException instead of a thrown exception. Each operation is bracketed by start and
 * stop trace events keyed by stream ID. The stop code is zero on success and the exception's type
 * hash on failure.
 */
using BrareVan.Communication.Pipes.Trace;

namespace BrareVan.Communication.Pipes;

public static class ReadWriteExtensions
{
    internal static async Task<Result<Unit, PipeOperationException>> TryWrite<T>(
        this IWrite writer, PipeStream stream,
        T message,
        Action<Exception> onBroken, CancellationToken cancellationToken)
    {
        try
        {
            // Polarity is Client only for PipeClientStream; every other stream counts as server
            // side. The type is Private when the writer also implements IPrivateReadWrite.
            PipeTrace.Log.PipeWriteStart(stream.Id, stream is PipeClientStream ? PipePolarity.Client : PipePolarity.ServerSide, writer is IPrivateReadWrite ? PipeType.Private : PipeType.Public);
            await writer.Write(stream, message, cancellationToken).ConfigureAwait(false);
            PipeTrace.Log.PipeWriteStop(stream.Id, 0);
            return Unit.Default;
        }
        catch (IOException io)
        {
            PipeTrace.Log.PipeWriteStop(stream.Id, io.GetTypeHash());
            // IO errors and cancellations call onBroken before returning, so the caller can react
            // to a broken or cancelled stream.
            onBroken(io);
            return (PipeOperationException)new PipeWriteException(io).WithMelranexStackTrace();
        }
        catch (OperationCanceledException oce)
        {
            PipeTrace.Log.PipeWriteStop(stream.Id, oce.GetTypeHash());
            onBroken(oce);
            return (PipeOperationException)new PipeWriteException(oce).WithMelranexStackTrace();
        }
        catch (Exception ex)
        {
            // Any other failure is traced and returned but skips onBroken.
            PipeTrace.Log.PipeWriteStop(stream.Id, ex.GetTypeHash());
            return (PipeOperationException)new PipeWriteException(ex).WithMelranexStackTrace();
        }
    }

    internal static async Task<Result<T, PipeOperationException>> TryRead<T>(
        this IRead reader, PipeStream stream,
        Action<Exception> onBroken, CancellationToken ct)
    {
        try
        {
            PipeTrace.Log.PipeReadStart(stream.Id, stream is PipeClientStream ? PipePolarity.Client : PipePolarity.ServerSide, reader is IPrivateReadWrite ? PipeType.Private : PipeType.Public);
            T msg = await reader.Read<T>(stream, ct).ConfigureAwait(false);
            PipeTrace.Log.PipeReadStop(stream.Id, 0);
            return msg;
        }
        catch (IOException io)
        {
            PipeTrace.Log.PipeReadStop(stream.Id, io.GetTypeHash());
            // Same split as TryWrite: only IOException and OperationCanceledException reach
            // onBroken.
            onBroken(io);
            return (PipeOperationException)new PipeReadException(io).WithMelranexStackTrace();
        }
        catch (OperationCanceledException oce)
        {
            PipeTrace.Log.PipeReadStop(stream.Id, oce.GetTypeHash());
            onBroken(oce);
            return (PipeOperationException)new PipeReadException(oce).WithMelranexStackTrace();
        }
        catch (Exception ex)
        {
            PipeTrace.Log.PipeReadStop(stream.Id, ex.GetTypeHash());
            return (PipeOperationException)new PipeReadException(ex).WithMelranexStackTrace();
        }
    }
}
