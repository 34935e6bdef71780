/*
 * Exposes one fixed UTC timestamp as a static, read-only value.
 */
using System;

namespace BrareVan.LorbeRel.Connection.VpnStateHeartbeat;

internal static class BuildInfo
{
    /// <summary>
    /// Built from a constant tick count and marked as UTC.
    /// </summary>
    internal static readonly DateTime BuildDateUtc = 
        new DateTime(639130694159869170L, DateTimeKind.Utc);
}
