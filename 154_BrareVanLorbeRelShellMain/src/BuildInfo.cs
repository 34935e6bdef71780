/*
 * Exposes one fixed UTC build timestamp, stored as a tick count, to this assembly.
 */
using System;

namespace BrareVan.LorbeRel.Shell.Main;

internal static class BuildInfo
{
    internal static readonly DateTime BuildDateUtc = new(639130692459398003L, DateTimeKind.Utc);
}
