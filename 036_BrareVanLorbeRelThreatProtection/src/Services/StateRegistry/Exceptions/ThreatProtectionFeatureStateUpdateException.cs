/*
 * Base type for this feature's state registry errors, used when a single feature state cannot be
 * updated, reset or initialized.
 */
namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.StateRegistry.Exceptions;

public sealed class ThreatProtectionFeatureStateUpdateException : ThreatProtectionStateRegistryException
{
    public ThreatProtectionFeatureStateUpdateException(
        string message,
        Exception exception)
        : base(message, exception)
    {
    }
}
