/*
 * Abstract base for every exception in this namespace; its constructor passes "feature-tp" to
 * TryAddFeature for each instance created.
 */
using BrareVan.ErrorDrain.Types;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.StateRegistry.Exceptions;

public abstract class ThreatProtectionStateRegistryException : Exception
{
    protected ThreatProtectionStateRegistryException(
        string message,
        Exception exception)
        : base(message, exception)
    {
        this.TryAddFeature(_ => "feature-tp");
    }
}
