/*
 * Holds one fixed UTC timestamp, shared as a read-only static value.
 */
using System;

namespace BrareVan.LorbeRel.Map;

internal static class BuildInfo
{
    /// <summary>
    /// The long is a tick count, with its kind marked as UTC.
    /// </summary>
    internal static readonly DateTime BuildDateUtc = new DateTime(639130692218740617L, DateTimeKind.Utc);
}
