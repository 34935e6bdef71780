/*
 * Exposes one fixed, read-only UTC timestamp for the build.
 */
namespace BrareVan.LorbeRel.Vpn.Notifications;

using System;

internal static class BuildInfo
{
    /// <summary>
    /// The value is raw 100-nanosecond ticks, marked as UTC.
    /// </summary>
    internal static readonly DateTime BuildDateUtc = new(639130692886962216L, DateTimeKind.Utc);
}
