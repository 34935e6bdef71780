using System;
using BrareVan.LorbeRel.Mqtt.Implementation.Diagnostics;

namespace BrareVan.LorbeRel.Mqtt.Contracts;

/// <summary>
/// An exception thrown when a client operation has failed.
/// </summary>
public sealed class MqttPersistentConnectionFailureException : Exception
{
    /// <summary>
    /// Initializes a new instance of the <see cref="MqttPersistentConnectionFailureException"/> class.
    /// </summary>
    public MqttPersistentConnectionFailureException()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="MqttPersistentConnectionFailureException"/> class with a specified error message.
    /// </summary>
    /// <param name="message">The message that describes the error.</param>
    public MqttPersistentConnectionFailureException(string? message)
        : base(message)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="MqttPersistentConnectionFailureException"/> class with a specified error message and a reference to the inner exception that is the cause of this exception.
    /// </summary>
    /// <param name="message">The error message that explains the reason for the exception.</param>
    /// <param name="inner">The exception that is the cause of the current exception, or a null reference (Nothing in
    /// Visual Basic) if no inner exception is specified.</param>
    public MqttPersistentConnectionFailureException(string? message, Exception inner)
        : base(message, inner)
    {
        // Checked after the base constructor runs, so a null inner still reaches the base before
        // this throws.
        ArgumentNullException.ThrowIfNull(inner);

        // Copies details of the inner exception into Data so they travel with this exception.
        Data.RecordInnerException(inner);
    }
}
