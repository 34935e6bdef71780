/*
 * Turns file-scan records, vulnerable-app lists and web referrer detections into one tree of
 * ThreatInfo items for the UI. Each public Map method builds parent items whose Id starts with the
 * source ("file:", "system:" or "web:"). File and web parents carry child items for single
 * detections, while app items get none. Status comes from private switch helpers: file status from
 * the action taken, app status from a severity score, and web status from blocked or allowlisted
 * flags, where scam detection uses alert states instead of block states. Timestamps become local
 * time here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrareVan.LorbeRel.ThreatProtection.UI.Enums;
using BrareVan.LorbeRel.ThreatProtection.UI.Models;
using ThreatProtection.Contracts.FileProtection;
using ThreatProtection.Contracts.VulnerabilityDetection;
using ThreatProtection.Contracts.WebProtection;
using Referrer = ThreatProtection.Contracts.Ipc.Models.WebMonitor.Referrer;
using ScanStatus = ThreatProtection.Contracts.FileProtection.ScanStatus;
using BlockableCategory = ThreatProtection.Contracts.BlockableCategory;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services;

internal static class ThreatInfoMapper
{
    /// <summary>
    /// Each record becomes one parent whose category and status describe the whole file. Its
    /// children come from the record's other flagged scan results.
    /// </summary>
    public static ThreatInfo[] MapFileThreats(FileActivityDetails[] details) =>
        details.Select(file => new ThreatInfo
        {
            Id = $"file:{file.Id}",
            OriginalId = file.Id.ToString(),
            Name = file.FilePath,
            Category = MapFileCategory(file),
            DetectedAt = file.ScanDate.ToLocalTime(),
            Status = MapFileStatus(file),
            Children = MapFileChildren(file),
        }).ToArray();

    /// <summary>
    /// The filter keeps infected or double-extension results whose path differs, ignoring case,
    /// from the record's own path, so a file that flagged itself is not listed again as its own
    /// child. A double-extension child is always Detected, whatever was done to the file. An
    /// infected child takes the file's mapped status, for example Quarantined.
    /// </summary>
    private static IReadOnlyList<ThreatInfo> MapFileChildren(FileActivityDetails f) =>
        [
            .. f.ScanResults
            .Where(scanResult =>
                scanResult.Status is ScanStatus.Infected or ScanStatus.DoubleExtensionDetected &&
                !string.Equals(scanResult.Path, f.FilePath, StringComparison.OrdinalIgnoreCase))
            .Select(scanResult => new ThreatInfo
            {
                Id = $"file:{f.Id}:{scanResult.Path}",
                OriginalId = scanResult.Path,
                Name = scanResult.FileName,
                Category = scanResult.Status == ScanStatus.DoubleExtensionDetected
                    ? UnifiedThreatCategory.DoubleExtensionFile
                    : UnifiedThreatCategory.MaliciousFile,
                DetectedAt = f.ScanDate.ToLocalTime(),
                Status = scanResult.Status == ScanStatus.DoubleExtensionDetected
                    ? ThreatStatus.Detected
                    : MapFileStatus(f),
                Children = Array.Empty<ThreatInfo>(),
            })
        ];

    /// <summary>
    /// Infected outranks double extension, so a file with both kinds of result is MaliciousFile. A
    /// file with only double-extension results is DoubleExtensionFile. Any other case, including an
    /// empty result list, falls back to MaliciousFile.
    /// </summary>
    private static UnifiedThreatCategory MapFileCategory(FileActivityDetails file) =>
        file.ScanResults.Any(r => r.Status == ScanStatus.Infected)
            ? UnifiedThreatCategory.MaliciousFile
            : file.ScanResults.Any(r => r.Status == ScanStatus.DoubleExtensionDetected)
                ? UnifiedThreatCategory.DoubleExtensionFile
                : UnifiedThreatCategory.MaliciousFile;

    /// <summary>
    /// Apps are grouped by name and version joined with "|", and only the first app in each group
    /// is kept, so its severity and icon win. Every item gets the same fetchedAt time. A null name
    /// becomes an empty string in Name and OriginalId.
    /// </summary>
    public static ThreatInfo[] MapSystemThreats(VulnerableApp[] apps, DateTime fetchedAt) =>
        apps
            .GroupBy(app => app.Name + "|" + app.Version)
            .Select(group => group.First())
            .Select(app =>
            new ThreatInfo
            {
                Id = $"system:{app.Name}|{app.Version}",
                OriginalId = app.Name ?? string.Empty,
                Name = app.Name ?? string.Empty,
                Category = UnifiedThreatCategory.VulnerableApp,
                DetectedAt = fetchedAt.ToLocalTime(),
                Status = MapVulnerabilityStatus(app.Severity),
                Version = app.Version,
                Icon = app.Icon,
            })
            .ToArray();

    /// <summary>
    /// A referrer with no detected trackers becomes a single childless item in the category the
    /// caller passes in. Otherwise the referrer goes through per-category grouping, and
    /// domainLevelCategory is ignored.
    /// </summary>
    public static IEnumerable<ThreatInfo> MapWebThreats(
        IEnumerable<Referrer> referrers,
        UnifiedThreatCategory domainLevelCategory) =>
        referrers.SelectMany(referrer =>
            referrer.DetectedTrackers.Count == 0
                ?
                [new ThreatInfo
                    {
                        // The Id has the same shape as a grouped parent's Id in
                        // MapReferrerUrlThreats, so both paths give the same Id for the same
                        // referrer and category.
                        Id = $"web:{referrer.ReferrerId}:{domainLevelCategory}",
                        OriginalId = referrer.ReferrerId.ToString(),
                        Name = referrer.ReferrerName,
                        Category = domainLevelCategory,
                        DetectedAt = referrer.Timestamp.LocalDateTime,
                        Status = MapWebStatus(referrer.IsBlocked, domainLevelCategory),
                        Children = Array.Empty<ThreatInfo>(),
                    },
                ]
                : MapReferrerUrlThreats(referrer));

    /// <summary>
    /// Unlike the overload above, this one yields nothing for a referrer with no detected trackers.
    /// </summary>
    public static ThreatInfo[] MapWebThreats(IEnumerable<Referrer> referrers) =>
        referrers.SelectMany(MapReferrerUrlThreats).ToArray();

    /// <summary>
    /// Detections whose category TryMapCategory rejects are dropped, and the rest are grouped by
    /// mapped category, giving one parent per category per referrer. For example, two tracker URLs
    /// and one ad URL give a Tracker parent with two children and an AdBlock parent with one. A
    /// parent's status comes from the referrer's IsBlocked flag, while each child's status comes
    /// from its own allowlist flag.
    /// </summary>
    private static IEnumerable<ThreatInfo> MapReferrerUrlThreats(Referrer referrer) =>
        referrer.DetectedTrackers
            .Select(detectedUrl => (
                Detection: detectedUrl,
                Mapped: TryMapCategory(detectedUrl.ThreatCategory, out var category),
                Category: category))
            .Where(detection => detection.Mapped)
            .GroupBy(detection => detection.Category)
            .Select(categoryGroup =>
            {
                // Each child Id uses the ReferrerId stored on the detection itself, not the
                // referrer being mapped.
                var children = categoryGroup
                    .Select(detection => new ThreatInfo
                    {
                        Id = $"web:{detection.Detection.ReferrerId}:{detection.Detection.Id}",
                        OriginalId = detection.Detection.Id.ToString(),
                        Name = detection.Detection.Url,
                        Category = categoryGroup.Key,
                        DetectedAt = detection.Detection.TimeStamp.LocalDateTime,
                        Status = MapUrlStatus(detection.Detection.IsAllowlisted, categoryGroup.Key),
                        Children = Array.Empty<ThreatInfo>(),
                    })
                    .ToList();

                return new ThreatInfo
                {
                    Id = $"web:{referrer.ReferrerId}:{categoryGroup.Key}",
                    OriginalId = referrer.ReferrerId.ToString(),
                    Name = referrer.ReferrerName,
                    Category = categoryGroup.Key,
                    DetectedAt = referrer.Timestamp.LocalDateTime,
                    Status = MapWebStatus(referrer.IsBlocked, categoryGroup.Key),
                    Children = children,
                };
            });

    /// <summary>
    /// Any action not listed throws, so a newly added FileAction fails mapping until a case is
    /// added here. Blocked maps to Detected (the file stays in place) and Restored to Allowed.
    /// </summary>
    private static ThreatStatus MapFileStatus(FileActivityDetails file) => file.Action switch
    {
        FileAction.NoAction => ThreatStatus.Detected,
        FileAction.Blocked => ThreatStatus.Detected,
        FileAction.Restored => ThreatStatus.Allowed,
        FileAction.Quarantined => ThreatStatus.Quarantined,
        FileAction.Deleted or FileAction.Removed or FileAction.Cleaned => ThreatStatus.Deleted,
        _ => throw new ArgumentOutOfRangeException(nameof(file.Action), file.Action, $"FileAction '{file.Action}' cannot be mapped to a ThreatStatus."),
    };

    /// <summary>
    /// The upper bounds are inclusive: 3.9 gives Low, 4.0 or 3.95 gives Medium, 7.0 gives High, and
    /// 9.0 or more gives Critical. Negative scores give Low. NaN fails every &lt;= test, so it
    /// gives Critical.
    /// </summary>
    private static ThreatStatus MapVulnerabilityStatus(float severity) => severity switch
    {
        <= 3.9f => ThreatStatus.Low,
        <= 6.9f => ThreatStatus.Medium,
        <= 8.9f => ThreatStatus.High,
        _ => ThreatStatus.Critical,
    };

    /// <summary>
    /// For scam detection the blocked flag is shown as alerts on or off, and for every other
    /// category as blocked or unblocked.
    /// </summary>
    private static ThreatStatus MapWebStatus(bool isBlocked, UnifiedThreatCategory category) =>
        category == UnifiedThreatCategory.ScamDetection
            ? (isBlocked ? ThreatStatus.AlertsOn : ThreatStatus.AlertsOff)
            : (isBlocked ? ThreatStatus.Blocked : ThreatStatus.Unblocked);

    /// <summary>
    /// This works the opposite way to MapWebStatus: an allowlisted URL counts as not blocked, so it
    /// gets Unblocked, or AlertsOff for scam detection.
    /// </summary>
    private static ThreatStatus MapUrlStatus(bool isAllowlisted, UnifiedThreatCategory category) =>
        category == UnifiedThreatCategory.ScamDetection
            ? (isAllowlisted ? ThreatStatus.AlertsOff : ThreatStatus.AlertsOn)
            : (isAllowlisted ? ThreatStatus.Unblocked : ThreatStatus.Blocked);

    /// <summary>
    /// Any other BlockableCategory returns false with result left at default. MapReferrerUrlThreats
    /// drops those detections.
    /// </summary>
    private static bool TryMapCategory(BlockableCategory blockable, out UnifiedThreatCategory result)
    {
        result = default;

        switch (blockable)
        {
            case BlockableCategory.Malware:
                result = UnifiedThreatCategory.Malware;
                return true;
            case BlockableCategory.ScamDetection:
                result = UnifiedThreatCategory.ScamDetection;
                return true;
            case BlockableCategory.Ads:
                result = UnifiedThreatCategory.AdBlock;
                return true;
            case BlockableCategory.Tracker:
                result = UnifiedThreatCategory.Tracker;
                return true;
            default:
                return false;
        }
    }
}
