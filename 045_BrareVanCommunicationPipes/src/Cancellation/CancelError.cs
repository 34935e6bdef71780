/*
 * Error kinds for cancellation: pipe not entered, read failure, or an unexpected exception.
 */
namespace BrareVan.Communication.Pipes.Cancellation
{
    internal enum CancelError
    {
        PipeNoEnter,
        ReadException,
        UnexpectedException,
    }
}
