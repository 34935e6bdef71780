/*
 * Exposes a fixed UTC timestamp, built from a constant tick count.
 */
using System;

namespace BrareVan.LorbeRel.Security.Certificates.Core;

internal static class BuildInfo
{
    /// <summary>
    /// Marking the kind as Utc keeps later conversions from treating it as local time.
    /// </summary>
    internal static readonly DateTime BuildDateUtc = new DateTime(639130694217194907, DateTimeKind.Utc);
}
