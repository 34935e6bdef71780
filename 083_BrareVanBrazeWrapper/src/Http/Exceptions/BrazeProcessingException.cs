using BrareVan.BrazeWrapper.Sdk.Exceptions;

namespace BrareVan.BrazeWrapper.Http.Exceptions;

/// <summary>
/// Indicates that a Braze operation failed during data processing or schema validation.
/// </summary>
/// <remarks>
/// This exception is thrown when the underlying library encounters a failure parsing the Braze response 
/// or receiving an error in the response itself even if no HTTP status code indicates a failure.
/// </remarks>
public class BrazeProcessingException : BrazeSdkException
{
    /// <inheritdoc />
    public BrazeProcessingException(string message) : base(message)
    {
    }

    /// <inheritdoc />
    public BrazeProcessingException(string message, Exception innerException) : base(message, innerException)
    {
    }
}
