/*
 * Holds a fixed UTC timestamp for code within this assembly.
 */
using System;

namespace BrareVan.LorbeRel.Shell.Settings
{
    internal static class BuildInfo
    {
        /// <summary>
        /// Built from raw ticks marked UTC, so no local-time conversion occurs.
        /// </summary>
        internal static readonly DateTime BuildDateUtc = new DateTime(639130691189413844L, DateTimeKind.Utc);
    }
}
