/*
 * Exposes one fixed UTC timestamp, built from a raw tick count, for other shell code to read.
 */
using System;

namespace BrareVan.LorbeRel.Shell
{
    internal static class BuildInfo
    {
        internal static readonly DateTime BuildDateUtc = new DateTime(639130692568933436L, DateTimeKind.Utc);
    }
}
