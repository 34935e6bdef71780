/*
 * Exposes one fixed UTC timestamp, built from a constant tick count.
 */
using System;

namespace Restarter.Client;

internal static class BuildInfo
{
    /// <summary>
    /// Marking the kind as UTC means ToUniversalTime returns it unchanged.
    /// </summary>
    internal static readonly DateTime BuildDateUtc = new DateTime(639130694029320288L, DateTimeKind.Utc);
}
