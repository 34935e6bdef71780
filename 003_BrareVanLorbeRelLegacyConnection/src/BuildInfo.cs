/*
 * Exposes a fixed build timestamp as a UTC DateTime.
 */
using System;

namespace BrareVan.LorbeRel.LegacyConnection.Common
{
    internal static class BuildInfo
    {
        /// <summary>
        /// Built from a raw tick count and marked as UTC.
        /// </summary>
        internal static readonly DateTime BuildDateUtc = new DateTime(639130693761157862L, DateTimeKind.Utc);
    }
}
