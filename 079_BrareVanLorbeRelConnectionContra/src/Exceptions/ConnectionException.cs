using BrareVan.LorbeRel.Connection.Contracts.Models;

namespace BrareVan.LorbeRel.Connection.Contracts.Exceptions;

/// <summary>
/// Base exception that all connection exception classes derive from.
/// </summary>
/// <remarks>
/// For generic usage all other exceptions should subclass this
/// rather than <see cref="Exception"/>.
/// In the API, these exceptions are used to distinguish errors that
/// the application can reasonably recover from.
/// </remarks>
public class ConnectionException : Exception
{
    /// <summary>
    /// Creates a new connection exception with a message.
    /// </summary>
    /// <param name="message">Message describing the error.</param>
    public ConnectionException(string message)
        : base(message)
    {
    }

    /// <summary>
    /// Creates a new connection exception with a message and the exception that caused it.
    /// </summary>
    /// <param name="message">Message describing the error.</param>
    /// <param name="innerException">Exception that caused this exception.</param>
    public ConnectionException(string message, Exception innerException)
        : base(message, innerException)
    {
    }

    /// <summary>
    /// Provider that the exception belongs to.
    /// </summary>
    public Guid ProviderId { get; set; }
}
