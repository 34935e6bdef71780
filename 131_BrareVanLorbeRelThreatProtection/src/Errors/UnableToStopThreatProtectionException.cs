using System;

namespace BrareVan.LorbeRel.ThreatProtection.Abstractions.Errors;

public class UnableToStopThreatProtectionException : Exception
{
    public UnableToStopThreatProtectionException(string message) : base(message)
    {
    }

    public UnableToStopThreatProtectionException(string message, Exception innerException) : base(message, innerException)
    {
    }
}
