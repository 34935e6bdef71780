/*
 * Exposes one fixed UTC timestamp to code in this assembly.
 */
using System;

namespace BrareVan.LorbeRel.ThreatProtection.Runner.AutoFac;

internal static class BuildInfo
{
    /// <summary>
    /// AddTicks adds sub-second precision that the constructor's whole seconds cannot express.
    /// </summary>
    internal static readonly DateTime BuildDateUtc = new DateTime(2026, 4, 29, 14, 23, 58, DateTimeKind.Utc).AddTicks(7974313);
}
