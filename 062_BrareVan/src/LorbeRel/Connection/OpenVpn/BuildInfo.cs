/*
 * Holds one fixed UTC timestamp, readable only within this assembly.
 */
using System;

namespace BrareVan.LorbeRel.Connection.OpenVpn
{
    internal static class BuildInfo
    {
        /// <summary>
        /// Ticks count 100-nanosecond intervals; Utc kind marks it as UTC, not local time.
        /// </summary>
        internal static readonly DateTime BuildDateUtc = new DateTime(ticks: 639130694014102049, DateTimeKind.Utc);

    }
}
