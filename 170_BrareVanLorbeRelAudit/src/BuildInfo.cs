/*
 * Exposes a fixed UTC build timestamp built from a raw tick count.
 */
using System;

namespace BrareVan.LorbeRel.Audit;

internal static class BuildInfo
{
    internal static readonly DateTime BuildDateUtc = new DateTime(639130693987043001L, DateTimeKind.Utc);
}
