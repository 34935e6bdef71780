using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;

namespace BrareVan.LorbeRel.ThreatProtection.Abstractions.Events;

/// <summary>
/// Represents an event for stopping the threat protection web protection.
/// </summary>
/// <param name="caller">The origin of the caller initiating the stop event.</param>
/// <param name="pauseInProgress">Indicates whether a pause is in progress. Default is false.</param>
/// <param name="skipSync">Indicates whether to skip synchronization. Default is false.</param>
public record ThreatProtectionWebProtectionStop(
    ThreatProtectionFeatureTrigger caller,
    bool pauseInProgress = false,
    bool skipSync = false
);
