/*
 * Declares an exception type that adds no state. Its three constructors forward message and inner
 * exception unchanged to the Exception base.
 */
using System;

namespace BrareVan.LorbeRel.ThreatProtection.Abstractions.Errors;

public class ThreatProtectionWfpException : Exception
{
    public ThreatProtectionWfpException()
    {
    }

    public ThreatProtectionWfpException(string message) : base(message)
    {
    }

    public ThreatProtectionWfpException(string message, Exception innerException) : base(message, innerException)
    {
    }
}
