/*
 * Wraps any pipe exception that FromPipeError does not recognise, keeping its message and the
 * exception itself.
 */
namespace BrareVan.LorbeRel.Connection.TimeToConnect.Reporting.Exceptions;

internal sealed class TimeToConnectPublishUnknownException : TimeToConnectPublishException
{
    public TimeToConnectPublishUnknownException(Exception exception)
        : base(exception.Message, exception)
    { }
}
