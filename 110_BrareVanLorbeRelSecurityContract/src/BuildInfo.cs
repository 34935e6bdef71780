/*
 * Holds a fixed UTC build timestamp, stored as raw DateTime ticks.
 */
namespace BrareVan.LorbeRel.Security.Contracts
{
    internal static class BuildInfo
    {
        internal static readonly System.DateTime BuildDateUtc = new(639130693945151355L, System.DateTimeKind.Utc);
    }
}
