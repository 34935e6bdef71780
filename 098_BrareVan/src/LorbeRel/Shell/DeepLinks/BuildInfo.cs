/*
 * Exposes one fixed UTC timestamp to code within this assembly.
 */
using System;

namespace BrareVan.LorbeRel.Shell.DeepLinks;
internal static class BuildInfo
{
    /// <summary>
    /// The literal counts 100-nanosecond ticks from year one, marked as UTC.
    /// </summary>
    internal static readonly DateTime BuildDateUtc = new DateTime(639130692341140185L, DateTimeKind.Utc); 
}
