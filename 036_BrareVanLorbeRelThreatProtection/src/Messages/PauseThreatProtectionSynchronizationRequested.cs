using LorbeRel.Core.Interfaces.Messaging;
using TimeSpan = System.TimeSpan;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Messages;

/// <summary>
/// A null PauseFor means no duration was given.
/// </summary>
public sealed class PauseThreatProtectionSynchronizationRequested(TimeSpan? pauseFor = null) : IEvent
{
    public TimeSpan? PauseFor { get; } = pauseFor;
}
