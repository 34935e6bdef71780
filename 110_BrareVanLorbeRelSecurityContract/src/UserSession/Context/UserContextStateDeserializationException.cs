/*
 * An exception thrown when a stored user context state value cannot be read back, and the
 * two-argument constructor keeps the underlying cause as its inner exception.
 */
using System;
using BrareVan.LorbeRel.Security.Contracts;

namespace BrareVan.LorbeRel.Security.Contracts.UserSession.Context;

public sealed class UserContextStateDeserializationException : Exception
{
    public UserContextStateDeserializationException(
        string message
    )
        : base(message)
    {
    }

    public UserContextStateDeserializationException(
        string message,
        Exception inner
    )
        : base(message, inner)
    {
    }
}
