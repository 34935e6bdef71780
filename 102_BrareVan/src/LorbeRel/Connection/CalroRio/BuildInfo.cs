/*
 * Holds a fixed UTC build timestamp created from a constant tick count.
 */
using System;

namespace BrareVan.LorbeRel.Connection.CalroRio
{
    internal static class BuildInfo
    {
        /// <summary>
        /// Tagging the value as UTC keeps later time-zone conversions from shifting it.
        /// </summary>
        internal static readonly DateTime BuildDateUtc = new DateTime(639130694057055959L, DateTimeKind.Utc);
    }
}
