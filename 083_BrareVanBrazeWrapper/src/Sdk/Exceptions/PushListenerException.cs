/*
 * Another BrazeSdkException subtype that only forwards its message and optional inner exception to
 * the base constructors.
 */
namespace BrareVan.BrazeWrapper.Sdk.Exceptions;

public class PushListenerException : BrazeSdkException
{
    public PushListenerException(string message)
        : base(message)
    {
    }

    public PushListenerException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}
