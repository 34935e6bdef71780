/*
 * Common base here, so one catch of BrazeSdkException handles each subtype derived from it; it
 * only forwards message and cause.
 */
namespace BrareVan.BrazeWrapper.Sdk.Exceptions;

public class BrazeSdkException : Exception
{
    public BrazeSdkException(string message)
        : base(message)
    {
    }

    public BrazeSdkException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}
