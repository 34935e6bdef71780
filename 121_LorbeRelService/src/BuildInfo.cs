/*
 * Holds a fixed UTC build timestamp made from a tick count.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace LorbeRel.Service;

[ExcludeFromCodeCoverage]
internal static class BuildInfo
{
    internal static readonly DateTime BuildDateUtc = new(639130694495646909, DateTimeKind.Utc);
}
