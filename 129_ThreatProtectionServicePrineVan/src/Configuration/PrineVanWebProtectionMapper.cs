/*
 * Translates PrineVan web-protection data (referrer updates, referrer statistics, detection
 * counts, categories and hourly statistics) into service and contract models. The main Map over
 * RefererStatsData groups each URL under the category that matches its first detected category id.
 * It can also add a group with no URLs for the referrer's own category. Timestamps are read as
 * Unix seconds, and numeric filter states map to a fixed set of four values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ThreatProtection.Contracts.WebMonitor;
using ThreatProtection.Contracts.WebProtection;
using ThreatProtectionService.Core.Extensions;
using ThreatProtectionService.Core.Models.WebMonitor;
using BrareVan.ErrorDrain.Types;
using PrineVan;
using WebCategory = ThreatProtection.Contracts.WebMonitor.WebCategory;
using ReferrerInfo = ThreatProtection.Contracts.WebMonitor.ReferrerInfo;
using UrlInfo = ThreatProtection.Contracts.WebMonitor.UrlInfo;
using ReferrerFilterState = ThreatProtectionService.Core.Models.WebProtection.ReferrerFilterState;

namespace ThreatProtectionService.PrineVan.Configuration;

public static class PrineVanWebProtectionMapper
{
    public static Referrer[] MapArray(RefererUpdateInfo[] referrerUpdate) =>
        referrerUpdate.Select(MapReferrer).ToArray();

    public static ThreatProtectionService.Core.Models.WebMonitor.LibRefererDetails Map(RefererInfo referrerInfo)
    {
        return new ThreatProtectionService.Core.Models.WebMonitor.LibRefererDetails
        {
            Referer = referrerInfo.Referer,
            DisabledCategories = referrerInfo.DisabledCategories,
            DetectedCategories = referrerInfo.DetectedCategories,
            FilterState = referrerInfo.FilterState,
            Timestamp = referrerInfo.Timestamp,
        };
    }

    /// <summary>
    /// The categories dictionary maps each ManglerCategory to its numeric id, and lookups search it
    /// by value.
    /// </summary>
    public static ReferrerInfo[] Map(RefererStatsData referrerStats, Dictionary<ManglerCategory, int> categories)
    {
        var referrerInfos = new List<ReferrerInfo>();

        foreach (var referrerStatsUrl in referrerStats.Urls)
        {
            // A null DisabledCategories becomes empty, and a filter state outside 1 to 4 throws,
            // which aborts the whole mapping.
            var urlInfo = new UrlInfo
            {
                DisabledCategories = referrerStatsUrl.Value.DisabledCategories ?? [],
                Url = referrerStatsUrl.Key,
                FilterState = MapFromNGUserFilterState(referrerStatsUrl.Value.FilterState),
                Timestamp = MapToTimeStamp(referrerStatsUrl.Value.Timestamp),
                UrlId = referrerStatsUrl.Value.UrlId,
            };

            // Only a URL's first detected category id is matched. With no ids, or no match,
            // FirstOrDefault gives a default pair whose Key is the default ManglerCategory. For
            // example, ids [7, 3] with {X: 7} place the URL under X.
            var category = categories.FirstOrDefault(x =>
                x.Value == referrerStatsUrl.Value.DetectedCategories?.Select(c => (int?)c).FirstOrDefault()).Key;
            // Groups are matched by category string, so the first URL of a category creates its
            // group and later URLs are appended to it.
            var detectedCategoryIndex =
                referrerInfos.FindIndex(x => x.Category == category.ToManglerString());

            if (detectedCategoryIndex != -1)
            {
                referrerInfos[detectedCategoryIndex].Urls.Add(urlInfo);
                continue;
            }

            // Each new group gets its own LibRefererDetails built from the referrer.
            referrerInfos.Add(new ReferrerInfo
            {
                Category = category.ToManglerString(),
                Urls = new List<UrlInfo>(1) { urlInfo },
                RefererDetails = Map(referrerStats.Referer),
            });
        }

        // The extra group below is added only when the referrer has detected categories and none
        // of them appears among any URL's detected categories. It takes the name of the referrer's
        // first detected category and holds no URLs.
        var refererDetails = Map(referrerStats.Referer);
        // URLs with null detected categories add nothing to the set.
        var urlDetectedCategories = referrerStats.Urls.Values.SelectMany(x => x.DetectedCategories ?? []);

        if (refererDetails?.DetectedCategories?.Length > 0)
        {
            var detectedCategories = refererDetails.DetectedCategories.Intersect(urlDetectedCategories);
            if (!detectedCategories.Any())
            {
                referrerInfos.Add(new ReferrerInfo
                {
                    Category = categories
                        .FirstOrDefault(x => x.Value == refererDetails.DetectedCategories[0]).Key
                        .ToManglerString(),
                    Urls = new List<UrlInfo>(),
                    RefererDetails = refererDetails
                });
            }
        }

        return referrerInfos.ToArray();
    }

    public static ThreatProtectionService.Core.Models.WebProtection.Count Map(
        StatsDetectedAndAllowed statsDetectedAndAllowed)
    {
        return new ThreatProtectionService.Core.Models.WebProtection.Count
        {
            Detected = statsDetectedAndAllowed.Detected,
            Allowed = statsDetectedAndAllowed.Allowed,
        };
    }

    public static WebCategory[] MapArray(global::PrineVan.WebCategory[] webCategories) =>
        webCategories.Select(MapWebCategory).ToArray();

    public static List<HourlyCategoryStats> Map(List<NgManglerHourlyStatsData> hourlyStats) =>
        hourlyStats.Select(MapStats).ToList();

    /// <summary>
    /// ToDictionary throws if one hour lists the same CategoryId twice.
    /// </summary>
    public static HourlyCategoryStats MapStats(NgManglerHourlyStatsData hourlyStats) => new()
    {
        UnixTimestampUtc = hourlyStats.UnixTimestampUtc,
        CategoryCounts = hourlyStats.Categories.ToDictionary(x => x.CategoryId, x => x.Count),
    };

    /// <summary>
    /// A null referrer name becomes an empty string, and LastUpdated is read as Unix seconds.
    /// </summary>
    private static Referrer MapReferrer(RefererUpdateInfo source)
    {
        return new Referrer
        {
            Timestamp = MapToTimeStamp(source.LastUpdated),
            ReferrerId = source.Id,
            ReferrerName = source.Value ?? string.Empty,
            AllowedCount = source.DetectedCount,
        };
    }

    /// <summary>
    /// The value is Unix seconds, and the result has a zero offset.
    /// </summary>
    private static DateTimeOffset MapToTimeStamp(long timestamp) =>
        DateTimeOffset.FromUnixTimeSeconds(timestamp);

    /// <summary>
    /// Values 1 to 4 map in order to default, allow, block and review; any other value throws
    /// ArgumentOutOfRangeException with the reason attached.
    /// </summary>
    private static ReferrerFilterState MapFromNGUserFilterState(int userFilterState)
    {
        return userFilterState switch
        {
            1 => ReferrerFilterState.DOFL_DEFAULT,
            2 => ReferrerFilterState.DOFL_ALLOW,
            3 => ReferrerFilterState.DOFL_BLOCK,
            4 => ReferrerFilterState.DOFL_REVIEW,
            _ => throw new ArgumentOutOfRangeException(nameof(userFilterState), userFilterState, null)
                    .WithReason("Unknown filter state")
        };
    }

    /// <summary>
    /// The source Id is cast to int.
    /// </summary>
    private static WebCategory MapWebCategory(global::PrineVan.WebCategory source)
    {
        return new WebCategory
        {
            Id = (int)source.Id,
            Category = source.Name,
            Enabled = source.Enabled
        };
    }
}
