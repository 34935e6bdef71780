/*
 * Holds a fixed UTC build timestamp, built from a raw tick count.
 */
using System;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions;

static class BuildInfo
{
    internal static readonly DateTime BuildDateUtc = new DateTime(639130693731031730L, DateTimeKind.Utc);
}
