/*
 * Subtype that FromPipeError returns when the pipe is broken, refused, unavailable or gives an
 * invalid response.
 */
namespace BrareVan.LorbeRel.Connection.TimeToConnect.Reporting.Exceptions;

internal sealed class TimeToConnectPublishNoWorkException : TimeToConnectPublishException
{
    public TimeToConnectPublishNoWorkException(string message, Exception inner) : base(message, inner)
    { }
}
