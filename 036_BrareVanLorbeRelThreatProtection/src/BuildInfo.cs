/*
 * Holds the build time as a fixed UTC timestamp, given as a tick count.
 */
using System;

namespace BrareVan.LorbeRel.ThreatProtection.UI;

internal static class BuildInfo
{
    internal static readonly DateTime BuildDateUtc = new(639130695084683369, DateTimeKind.Utc);
}
