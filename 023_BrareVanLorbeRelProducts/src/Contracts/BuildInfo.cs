/*
 * Exposes a fixed build timestamp, in UTC, to code within this assembly.
 */
using System;

namespace BrareVan.LorbeRel.Products.Contracts;

internal static class BuildInfo
{
    /// <summary>
    /// Built from a raw count of 100-nanosecond ticks and marked as UTC.
    /// </summary>
    internal static readonly DateTime BuildDateUtc = new DateTime(639130691642975666L, DateTimeKind.Utc);
}
