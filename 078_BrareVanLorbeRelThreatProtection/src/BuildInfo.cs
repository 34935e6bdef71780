/*
 * Exposes one fixed UTC build timestamp within the assembly.
 */
using System;

namespace BrareVan.LorbeRel.ThreatProtection.Runner.Contracts
{
    internal static class BuildInfo
    {
        /// <summary>
        /// Built from a raw tick count and tagged UTC.
        /// </summary>
        internal static readonly DateTime BuildDateUtc = new DateTime(639130694086371499L, DateTimeKind.Utc);
    }
}
