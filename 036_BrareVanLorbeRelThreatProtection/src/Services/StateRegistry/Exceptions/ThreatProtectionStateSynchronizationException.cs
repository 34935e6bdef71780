/*
 * Wraps any failure during a full synchronization pass, where all feature states are read from the
 * registry or reset together.
 */
namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.StateRegistry.Exceptions;

public sealed class ThreatProtectionStateSynchronizationException : ThreatProtectionStateRegistryException
{
    public ThreatProtectionStateSynchronizationException(
        string message,
        Exception exception)
        : base(message, exception)
    {
    }
}
