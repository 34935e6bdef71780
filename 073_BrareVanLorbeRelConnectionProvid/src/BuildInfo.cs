/*
 * Exposes one fixed UTC build timestamp to code in this assembly.
 */
using System;

namespace BrareVan.LorbeRel.Connection.Providers.OpenVpn;

internal static class BuildInfo
{
    /// <summary>
    /// The raw tick count is marked UTC, so no time-zone conversion applies.
    /// </summary>
    internal static readonly DateTime BuildDateUtc = new DateTime(639130694256129326, DateTimeKind.Utc);
}
