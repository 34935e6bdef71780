/*
 * Turns records from the native web-monitoring wrapper into the service's WebMonitor models, and
 * converts enums in both directions. The hand-written methods build Referrer and UrlInfo objects
 * directly and group a referrer's URLs by category. Mapperly generates the partial methods,
 * matching enum members by name. Timestamps are read as Unix seconds, and integer filter states go
 * through one switch that throws on values it does not know. The grouping overload needs the
 * caller's dictionary of category to numeric id to turn ids back into category strings.
 */
using Riok.Mapperly.Abstractions;
using ThreatProtection.Contracts.WebMonitor;
using ThreatProtection.Contracts.WebProtection;
using ThreatProtection.Wrapper.WebMonitor;
using ThreatProtectionService.Core.Extensions;
using LibReferrer = ThreatProtection.Wrapper.WebMonitor.LibReferrer;
using ReferrerFilterState = ThreatProtectionService.Core.Models.WebProtection.ReferrerFilterState;
using WebCategory = ThreatProtection.Contracts.WebMonitor.WebCategory;
using WrapperWebCategory = ThreatProtection.Wrapper.Contracts.WebMonitor.WrapperWebCategory;

namespace ThreatProtection.Wrapper.Configuration;

[Mapper(EnumMappingStrategy = EnumMappingStrategy.ByName)]
public static partial class WrapperMapper
{
    /// <summary>
    /// A null Value becomes an empty name, so consumers never get a null ReferrerName.
    /// </summary>
    public static Referrer Map(LibReferrer source)
    {
        return new Referrer
        {
            Timestamp = MapToTimeStamp(source.LastUpdated),
            ReferrerId = source.Id,
            ReferrerName = source.Value ?? string.Empty,
            BlockedCount = source.DetectedCount,
        };
    }

    public static Referrer[] MapArray(LibReferrer[] referrers)
    {
        // Array.ConvertAll keeps the order and length of the input array.
        return Array.ConvertAll(referrers, Map);
    }

    /**
     * Mapping of ReferrerUrlDetails between Wrapper model and model of the referrer C# Daemon(ReferrerRepository)
     */
    public static ThreatProtectionService.Core.Models.WebMonitor.UrlInfo Map(ReferrerUrlDetails urlDetails)
    {
        return new ThreatProtectionService.Core.Models.WebMonitor.UrlInfo
        {
            Url = urlDetails.Url,
            DisabledCategories = urlDetails.DisabledCategories,
            FilterState = MapFromLibmanglerUserFilterState(urlDetails.FilterState),
            Timestamp = MapToTimeStamp(urlDetails.Timestamp),
            UrlId = urlDetails.UrlId,
        };
    }

    /**
     * Mapping of ReferrerInfo between Wrapper model and model of the referrer C# Daemon(ReferrerRepository)
     */
    public static ThreatProtectionService.Core.Models.WebMonitor.ReferrerInfo[] Map(
        LibReferrerInfo referrerInfo,
        Dictionary<ManglerCategory, int> categories)
    {
        // With no URL map the method returns at once, so the referer-only entry added further down
        // is also skipped even if the referer has detected categories.
        if (referrerInfo.Urls == null)
        {
            return Array.Empty<ThreatProtectionService.Core.Models.WebMonitor.ReferrerInfo>();
        }

        var referrerInformation = new List<ThreatProtectionService.Core.Models.WebMonitor.ReferrerInfo>();

        foreach (var referrerInfoUrl in referrerInfo.Urls)
        {
            var url = new ThreatProtectionService.Core.Models.WebMonitor.UrlInfo
            {
                DisabledCategories = referrerInfoUrl.Value.DisabledCategories ?? Array.Empty<int>(),
                Url = referrerInfoUrl.Key,
                FilterState = MapFromLibmanglerUserFilterState(referrerInfoUrl.Value.FilterState),
                Timestamp = MapToTimeStamp(referrerInfoUrl.Value.Timestamp),
                UrlId = referrerInfoUrl.Value.UrlId,
            };
            // Only the URL's first detected category id is looked up. If DetectedCategories is
            // null or empty, or no dictionary entry has that id, no entry matches and the key is
            // default(ManglerCategory).
            var category = categories.FirstOrDefault(x => x.Value == (referrerInfoUrl.Value.DetectedCategories?.Select(c => (int?)c).FirstOrDefault())).Key;
            // URLs are grouped by the category string. For example, two URLs whose first category
            // maps to the same key end up in one ReferrerInfo with two Urls, not in two entries.
            var foundIndex = referrerInformation.FindIndex(x => x.Category == category.ToManglerString());
            if (foundIndex != -1)
            {
                referrerInformation[foundIndex].Urls.Add(url);
            }
            else
            {
                referrerInformation.Add(
                    new ThreatProtectionService.Core.Models.WebMonitor.ReferrerInfo
                    {
                        Category = category.ToManglerString(),
                        Urls = new List<ThreatProtectionService.Core.Models.WebMonitor.UrlInfo>
                        {
                            url,
                        },
                        RefererDetails = referrerInfo.Referer ?? new(),
                    });
            }
        }

        var refererDetails = referrerInfo.Referer;
        var detectedCategories = referrerInfo.Urls.Values.SelectMany(x => x.DetectedCategories ?? Array.Empty<int>());

        // The extra entry is added only when the referer has categories and either there are no
        // URLs or no URL category overlaps them. For example, referer [7] with URL categories [5]
        // adds a category-7 entry, while referer [5] does not.
        if (refererDetails != null &&
            refererDetails.DetectedCategories?.Length > 0 &&
            (referrerInfo.Urls.Count == 0 ||
            detectedCategories.Intersect(refererDetails.DetectedCategories).Any() == false))
        {
            referrerInformation.Add(
                new ThreatProtectionService.Core.Models.WebMonitor.ReferrerInfo
                {
                    Category = categories.FirstOrDefault(
                        x => x.Value == refererDetails.DetectedCategories[0]).Key.ToManglerString(),
                    Urls = new List<ThreatProtectionService.Core.Models.WebMonitor.UrlInfo>(),
                    RefererDetails = refererDetails,
                });
        }

        return referrerInformation.ToArray();
    }

    /// <summary>
    /// Mapperly generates the bodies of these partial declarations.
    /// </summary>
    public static partial ThreatProtectionService.Core.Models.WebMonitor.UrlInfo Map(
        Contracts.WebMonitor.WrapperUrlInfo wrapperUrlInfo);
    public static partial WebCategory[] MapArray(WrapperWebCategory[] wrapperWebCategories);
    public static partial WrapperWebCategory[] MapArray(WebCategory[] wrapperWebCategories);
    public static partial Contracts.WebMonitor.LibmanglerUserFilterState Map(
        ReferrerFilterState referrerFilterState);

    public static partial Contracts.WebMonitor.LibmanglerLogLevel Map(
        ThreatProtectionService.Core.Enums.InternalLogLevel internalLogLevel);

    public static partial ThreatProtectionService.Core.Enums.InternalLogLevel Map(
        Contracts.WebMonitor.LibmanglerLogLevel internalLogLevel);

    /// <summary>
    /// The value is seconds since the Unix epoch, so 60 gives 1970-01-01 00:01:00 +00:00.
    /// </summary>
    private static DateTimeOffset MapToTimeStamp(long timestamp)
    {
        return DateTimeOffset.FromUnixTimeSeconds(timestamp);
    }

    private static ReferrerFilterState MapFromLibmanglerUserFilterState(int userFilterState)
    {
        // The integers follow LibmanglerUserFilterState's numbering, plus 4 for Trusted. Any other
        // value, such as 0, throws ArgumentOutOfRangeException.
        return userFilterState switch
        {
            3 => ReferrerFilterState.Allowed,
            1 => ReferrerFilterState.None,
            2 => ReferrerFilterState.Blocked,
            4 => ReferrerFilterState.Trusted,
            _ => throw new ArgumentOutOfRangeException(nameof(userFilterState), userFilterState, null),
        };
    }

    /// <summary>
    /// These element conversions are what the generated MapArray methods call for each array item.
    /// </summary>
    private static partial WebCategory MapToWebCategory(WrapperWebCategory source);
    private static partial WrapperWebCategory MapToWrapperWebCategory(WebCategory source);
}
