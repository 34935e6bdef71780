/*
 * Holds a fixed UTC timestamp for code inside this assembly.
 */
#nullable enable

using System;

namespace BrareVan.LorbeRel.Connection.Telio;

internal static class BuildInfo
{
    /// <summary>
    /// Constant tick count, interpreted as UTC.
    /// </summary>
    internal static readonly DateTime BuildDateUtc = new DateTime(639130694183189504L, DateTimeKind.Utc);
}
