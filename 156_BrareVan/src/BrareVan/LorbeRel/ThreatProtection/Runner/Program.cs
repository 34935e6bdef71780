/*
 * Holds a fixed UTC build timestamp, built from a raw tick count.
 */
using System;

namespace BrareVan.LorbeRel.ThreatProtection.Runner
{
    internal static class BuildInfo
    {
        internal static readonly DateTime BuildDateUtc = new DateTime(639130694363855989L, DateTimeKind.Utc);
    }
}
