/*
 * A BrazeSdkException subtype with message-only and message-plus-cause constructors, so handlers
 * can catch it separately.
 */
namespace BrareVan.BrazeWrapper.Sdk.Exceptions;

public class BrazeOperationException : BrazeSdkException
{
    public BrazeOperationException(string message)
        : base(message)
    {
    }

    public BrazeOperationException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}
