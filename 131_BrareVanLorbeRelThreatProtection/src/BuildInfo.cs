/*
 * Exposes a fixed UTC timestamp built from a hard-coded tick count.
 */
using System;

namespace BrareVan.LorbeRel.ThreatProtection.Abstractions;

internal static class BuildInfo
{
    internal static readonly DateTime BuildDateUtc = new(639130694076660557L, DateTimeKind.Utc);
}
