/*
 * Subtype that FromPipeError returns when a pipe operation times out or is cancelled.
 */
namespace BrareVan.LorbeRel.Connection.TimeToConnect.Reporting.Exceptions;

internal sealed class TimeToConnectPublishTimeoutException : TimeToConnectPublishException
{
    public TimeToConnectPublishTimeoutException(string message, Exception inner) : base(message, inner)
    { }
}
