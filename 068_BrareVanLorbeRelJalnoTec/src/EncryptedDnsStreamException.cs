using System;
using System.IO;

namespace BrareVan.LorbeRel.JalnoTec;

/// <summary>
/// Represents an error that occurs when an encrypted DNS stream connection is not
/// established.
/// </summary>
public sealed class EncryptedDnsStreamException : IOException
{
    /// <summary>
    /// Initializes a new instance of the <see cref="EncryptedDnsStreamException"/> class with a specified error message and a reference to the
    /// inner exception that is the cause of this exception.
    /// </summary>
    /// <param name="message">The message that describes the error.</param>
    /// <param name="innerException">The exception that is the cause of the current exception.</param>
    public EncryptedDnsStreamException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}
