/*
 * Exposes one fixed UTC build timestamp to code inside this assembly.
 */
namespace BrareVan.LorbeRel.LegacyConnection;

using System;

internal static class BuildInfo
{
    /// <summary>
    /// Built from a raw tick count and marked UTC, so it never changes at runtime.
    /// </summary>
    internal static readonly DateTime BuildDateUtc = new DateTime(639130694291986729L, DateTimeKind.Utc);
}
