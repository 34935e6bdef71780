/*
 * Outcome of a cancel attempt: ok, already disposed, or dirty registration.
 */
namespace BrareVan.Communication.Pipes.Cancellation
{
    internal enum CancelResult
    {
        Ok,
        AlreadyDisposed,
        DirtyRegistration,
    }
}
