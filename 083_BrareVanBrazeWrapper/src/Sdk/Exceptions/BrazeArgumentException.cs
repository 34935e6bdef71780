/*
 * A BrazeSdkException subtype whose constructors accept a nullable message and pass it, with any
 * inner exception, on.
 */
namespace BrareVan.BrazeWrapper.Sdk.Exceptions;

public class BrazeArgumentException : BrazeSdkException
{
    public BrazeArgumentException(string? message) : base(message)
    {
    }

    public BrazeArgumentException(string? message, Exception innerException) : base(message, innerException)
    {
    }
}
