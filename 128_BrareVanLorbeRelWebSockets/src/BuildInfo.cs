/*
 * Holds a fixed UTC timestamp for code inside the assembly.
 */
#nullable enable
using System;

namespace BrareVan.LorbeRel.WebSockets;

internal static class BuildInfo
{
    /// <summary>
    /// The ticks constructor with Utc kind makes the value UTC, not local time.
    /// </summary>
    internal static readonly DateTime BuildDateUtc = new(639130693911678178L, DateTimeKind.Utc);
}
