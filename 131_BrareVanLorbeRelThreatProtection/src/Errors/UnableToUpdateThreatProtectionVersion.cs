using System;

namespace BrareVan.LorbeRel.ThreatProtection.Abstractions.Errors;

public class UnableToUpdateThreatProtectionVersion : Exception
{
    public UnableToUpdateThreatProtectionVersion(string message, Exception innerException) : base(message, innerException)
    {
    }
}
