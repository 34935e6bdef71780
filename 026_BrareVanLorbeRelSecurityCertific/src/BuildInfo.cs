/*
 * Exposes one fixed UTC timestamp, constructed from a raw tick count.
 */
using System;

// ReSharper disable once CheckNamespace
namespace BrareVan.LorbeRel.Security.Certificates.App;

internal static class BuildInfo
{
    /// <summary>
    /// Utc kind keeps the ticks from being read as local time.
    /// </summary>
    internal static readonly DateTime BuildDateUtc = new (639130692318830762L, DateTimeKind.Utc);
}
