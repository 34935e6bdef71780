/*
 * Exception with a message-only constructor and one that also copies each dictionary entry into
 * the exception's Data collection.
 */
using System;
using System.Collections.Generic;

namespace BrareVan.LorbeRel.LegacyConnection.Contracts.Exceptions;

public sealed class TelioDeInitializedException : Exception
{
    public TelioDeInitializedException(string message, Dictionary<string, object> additionalContent)
        : base(message)
    {
        // A null dictionary throws here before any entry is copied.
        foreach (KeyValuePair<string, object> pair in additionalContent)
        {
            Data.Add(pair.Key, pair.Value);
        }
    }

    public TelioDeInitializedException(string message)
        : base(message)
    {
    }
}
