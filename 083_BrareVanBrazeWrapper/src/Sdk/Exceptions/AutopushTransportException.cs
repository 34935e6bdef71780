/*
 * A BrazeSdkException subtype, catchable on its own, that carries a message and optionally the
 * causing exception.
 */
namespace BrareVan.BrazeWrapper.Sdk.Exceptions;

public class AutopushTransportException : BrazeSdkException
{
    public AutopushTransportException(string message)
        : base(message)
    {
    }

    public AutopushTransportException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}
