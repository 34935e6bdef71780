/*
 * Fixes the counters table name and the database location: a per-user file, named from a user-name
 * hash, in a ThreatProtectionLite folder under program data.
 */
using System.IO;
using BrareVan.Liberation.Configuration;
using LorbeRel.Core.Common;
using LorbeRel.Infrastructure.Settings;

namespace LorbeRel.Service.TPLiteDnsRequestTracer.TPLiteSqlite;

internal static class TpLiteStatisticsSqliteConsts
{
    public const string TpLiteStatisticsTableName = "ThreatProtectionLiteCounters";

    public static readonly string ThreatProtectionLiteDir =
        Path.Combine(ApplicationPaths.ProgramData, "ThreatProtectionLite");

    public static readonly string ThreatProtectionLiteFilePath =
        Path.Combine(ThreatProtectionLiteDir, $"counters_{UserNameProvider.UserNameHash}.db");
}
