using System;

namespace BrareVan.LorbeRel.Security.Certificates.Contracts;

internal static class BuildInfo
{
    internal static readonly DateTime BuildDateUtc = new DateTime(639130694208077764L, DateTimeKind.Utc);
}
