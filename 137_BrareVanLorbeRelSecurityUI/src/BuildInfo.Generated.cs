/*
 * Exposes a fixed UTC build timestamp, constructed from a raw tick count.
 */
using System;

namespace BrareVan.LorbeRel.Security.UI {
    internal static class BuildInfo
    {
        internal static readonly DateTime BuildDateUtc = new DateTime(639130691737667714, DateTimeKind.Utc);
    }
}
