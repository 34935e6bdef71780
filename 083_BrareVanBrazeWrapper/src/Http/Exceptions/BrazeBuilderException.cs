using BrareVan.BrazeWrapper.Http.Builders.Abstract;
using BrareVan.BrazeWrapper.Sdk.Exceptions;

namespace BrareVan.BrazeWrapper.Http.Exceptions;

/// <summary>
/// Thrown when a <see cref="BaseRequestBuilder"/> client is misused.
/// </summary>
public class BrazeBuilderException : BrazeSdkException
{
    /// <inheritdoc />
    public BrazeBuilderException(string message) : base(message)
    {
    }

    /// <inheritdoc />
    public BrazeBuilderException(string message, Exception innerException) : base(message, innerException)
    {
    }
}
