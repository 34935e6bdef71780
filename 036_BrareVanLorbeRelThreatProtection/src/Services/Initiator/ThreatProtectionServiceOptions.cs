/*
 * Carries three required, init-only time limits: for start, for stop and for pipes coming up.
 */
using System;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Initiator;

internal sealed class ThreatProtectionServiceOptions
{
    public required TimeSpan TimeoutStart { get; init; }

    public required TimeSpan TimeoutStop { get; init; }

    public required TimeSpan TimeoutPipesUp { get; init; }
}
