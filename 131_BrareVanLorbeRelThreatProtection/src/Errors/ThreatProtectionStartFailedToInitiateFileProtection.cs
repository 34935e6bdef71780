/*
 * Declares an exception type that adds no fields or members of its own. Each of its three
 * constructors forwards whatever message and inner exception it receives to Exception.
 */
using System;

namespace BrareVan.LorbeRel.ThreatProtection.Abstractions.Errors;

public class ThreatProtectionStartFailedToInitiateFileProtection : Exception
{
    public ThreatProtectionStartFailedToInitiateFileProtection() { }

    public ThreatProtectionStartFailedToInitiateFileProtection(string message) : base(message) { }

    public ThreatProtectionStartFailedToInitiateFileProtection(string message, Exception innerException) : base(message, innerException) { }
}
