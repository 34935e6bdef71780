/*
 * Raised when a feature and its state registry key have no mapping; it carries no inner exception.
 */
namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.StateRegistry.Exceptions;

public sealed class ThreatProtectionStateRegistryMappingException : ThreatProtectionStateRegistryException
{
    public ThreatProtectionStateRegistryMappingException(string message)
        : base(message, null!)
    {
    }
}
