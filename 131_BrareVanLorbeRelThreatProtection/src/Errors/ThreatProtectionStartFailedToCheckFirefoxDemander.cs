/*
 * Declares an exception with no state or behavior of its own beyond the base Exception.
 */
using System;

namespace BrareVan.LorbeRel.ThreatProtection.Abstractions.Errors;
public class ThreatProtectionStartFailedToCheckFirefoxDemander : Exception
{
    public ThreatProtectionStartFailedToCheckFirefoxDemander() { }
    public ThreatProtectionStartFailedToCheckFirefoxDemander(string message) : base(message) { }
    /// <summary>
    /// Wraps the underlying failure as InnerException so its details stay available.
    /// </summary>
    public ThreatProtectionStartFailedToCheckFirefoxDemander(string message, Exception innerException) : base(message, innerException) { }
}
