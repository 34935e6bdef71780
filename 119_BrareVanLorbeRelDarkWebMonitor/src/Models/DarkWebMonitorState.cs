/*
 * Pairs a nullable enabled flag and a summary with a validation time that goes stale three seconds
 * later.
 */
using System;

namespace BrareVan.LorbeRel.DarkWebMonitor.Models;

public sealed record DarkWebMonitorState(bool? EffectiveIsEnabled, DarkWebMonitorSummary? Summary)
{
    private static readonly TimeSpan _timeToLive = TimeSpan.FromSeconds(3);

    public static DarkWebMonitorState Empty { get; } = new(null, null);

    /// <summary>
    /// Defaults to MinValue, so a state that was never stamped, such as Empty, reads as expired.
    /// </summary>
    public DateTimeOffset LastValidatedUtc { get; init; } = DateTimeOffset.MinValue;

    public bool IsExpired(in DateTimeOffset nowUtc)
        => nowUtc - LastValidatedUtc >= _timeToLive;
}
