/*
 * Holds a fixed UTC timestamp visible only inside this assembly.
 */
using System;

namespace BrareVan.LorbeRel.Connection.VpnStateHeartbeat.Contracts;

internal static class BuildInfo
{
    /// <summary>
    /// Built from a raw tick count, marked Utc so it is not treated as local time.
    /// </summary>
    internal static readonly DateTime BuildDateUtc = new(639130694067743857L, DateTimeKind.Utc);
}
