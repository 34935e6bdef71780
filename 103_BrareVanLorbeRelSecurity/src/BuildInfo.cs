/*
 * Holds the program's build time as a fixed tick count in UTC.
 */
using System;

namespace BrareVan.LorbeRel.Security;

internal static class BuildInfo
{
    internal static readonly DateTime BuildDateUtc = new DateTime(639130694314344798L, DateTimeKind.Utc);
}
