using System;

namespace BrareVan.LorbeRel.ThreatProtection.Abstractions.Errors;

public class UnableToStartThreatProtectionException : Exception
{
    public UnableToStartThreatProtectionException(string message) : base(message)
    {
    }

    public UnableToStartThreatProtectionException(string message, Exception innerException) : base(message, innerException)
    {
    }
}
