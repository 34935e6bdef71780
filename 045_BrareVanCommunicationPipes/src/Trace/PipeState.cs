/*
 * Trace states for a pipe: creation, exclusive enter and exit, serving, read, write and drain
 * attempts, and their failures.
 */
namespace BrareVan.Communication.Pipes.Trace
{
    internal enum PipeState
    {
        New,
        ExclusiveEnter,
        ExclusiveExit,
        Serve,
        TryRead,
        TryWrite,
        TryDrain,
        WriteReadError,
        DrainError,
        DrainTimeout,
    }
}
