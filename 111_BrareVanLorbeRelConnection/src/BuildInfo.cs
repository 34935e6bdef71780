/*
 * Exposes one fixed UTC timestamp, built from a raw tick count.
 */
using System;

namespace BrareVan.LorbeRel.Connection;

internal static class BuildInfo
{
    internal static readonly DateTime BuildDateUtc = new DateTime(639130694266940992L, DateTimeKind.Utc);
}
