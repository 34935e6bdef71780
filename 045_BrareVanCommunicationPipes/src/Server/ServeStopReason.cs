/*
 * Reasons serving stopped: none, cancel token, broken pipe or timeout.
 */
namespace BrareVan.Communication.Pipes.Server
{
    internal enum ServeStopReason
    {
        None,
        CancelToken,
        PipeBroken,
        PipeTimedOut,
    }
}
