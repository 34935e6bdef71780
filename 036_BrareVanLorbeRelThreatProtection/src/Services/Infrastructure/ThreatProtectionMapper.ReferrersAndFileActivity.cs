using System;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Messages;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using ThreatProtection.Contracts.Ipc.Models;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure;

internal static partial class ThreatProtectionMapper
{
    public static ReferrerModel[] MapArray(ReferrerDto[] referrers) =>
        Array.ConvertAll(referrers, r => new ReferrerModel
        {
            ReferrerName = r.ReferrerName,
            ReferrerId = r.ReferrerId,
            FilterState = r.FilterState,
            BlockedCount = r.BlockedCount,
            AllowedCount = r.AllowedCount,
            StatsBlockCount = r.StatsBlockCount,
            Timestamp = r.Timestamp,
            IsBlocked = r.IsBlocked,
            DetectedTrackers = r.DetectedTrackers ?? [],
        });

    public static FileActivityEvent Map(FileActivityEventDto activityEvent) =>
        new((FileActivityType)activityEvent.FileActivityType, activityEvent.Name);
}
