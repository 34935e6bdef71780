/*
 * Holds the build timestamp as a UTC DateTime made from a raw tick count.
 */
using System;

namespace BrareVan.LorbeRel.LegacyConnection.Contracts
{
    internal static class BuildInfo
    {
        internal static readonly DateTime BuildDateUtc = new(639130693931754298L, DateTimeKind.Utc);
    }
}
