using System;

namespace BrareVan.LorbeRel.ThreatProtection.Abstractions.Errors;

public class UnableToInstallThreatProtectionException : Exception
{
    public UnableToInstallThreatProtectionException(string message) : base(message)
    {
    }

    public UnableToInstallThreatProtectionException(string message, Exception innerException) : base(message, innerException)
    {
    }

    /// <summary>
    /// With the stack trace of the place that gave up, for a failure that threw nothing.
    /// </summary>
    public UnableToInstallThreatProtectionException(string message, string stackTrace) : base($"{message}{Environment.NewLine}{stackTrace}")
    {
    }
}
