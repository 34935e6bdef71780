/*
 * Holds the build time as a fixed UTC DateTime built from raw ticks.
 */
using System;

namespace BrareVan.LorbeRel.Vpn.Contracts
{
    internal static class BuildInfo
    {
        internal static readonly DateTime BuildDateUtc =
            new DateTime(639130694095371655L, DateTimeKind.Utc);
    }
}
