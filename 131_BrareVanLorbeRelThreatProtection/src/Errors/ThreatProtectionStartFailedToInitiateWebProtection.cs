/*
 * Defines an exception type whose single constructor passes a caller-supplied message straight to
 * Exception.
 */
using System;

namespace BrareVan.LorbeRel.ThreatProtection.Abstractions.Errors;
public class ThreatProtectionStartFailedToInitiateWebProtection : Exception
{
    public ThreatProtectionStartFailedToInitiateWebProtection(string message)
        : base(message)
    { }
}
