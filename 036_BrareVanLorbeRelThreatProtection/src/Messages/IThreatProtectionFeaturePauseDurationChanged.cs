/*
 * Shared contract for UI events that report a new feature pause Duration.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Messages;

public interface IThreatProtectionFeaturePauseDurationChanged : IUiEvent
{
    TimeSpan Duration { get; set; }
}
