using System;

namespace BrareVan.LorbeRel.Shell.Dashboard
{
    internal static class BuildInfo
    {
        internal static readonly DateTime BuildDateUtc = new DateTime(639130691132634739L, DateTimeKind.Utc);
    }
}
