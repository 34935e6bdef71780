/*
 * Adapts an IWebProtectionApi for the UI: each public method forwards to one API call and decides
 * which ManglerCategory values that call covers. The two grouped features pass the two-element
 * arrays built in the constructor, while single features pass a one-element collection. Several
 * readers unpack the API's result tuple and drop its success flag, but IsStarted turns a failed
 * call into null and FillWithDetectedUrls acts only on success. Referrer lists are converted into
 * UI Referrer objects bound to the shared event facade, and a chosen Referrer can later be filled
 * in place with its detected URLs.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using ThreatProtection.Contracts.WebProtection;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.ThreatProtection.Abstractions;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Attributes;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Pipes;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure;
using BrareVan.UI.Localization.Extensions;
using WebCategory = BrareVan.LorbeRel.ThreatProtection.Abstractions.Models.WebCategory;
using Referrer = BrareVan.LorbeRel.ThreatProtection.UI.Models.Referrer;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Web
{
    internal class WebProtectionService : IWebProtectionService
    {
        /// <summary>
        /// Every method forwards to this API, and none of them adds caching or retries around the
        /// call.
        /// </summary>
        private readonly IWebProtectionApi _api;
        /// <summary>
        /// This class never uses the facade itself; it only hands it to each UI Referrer created in
        /// ConvertToReferrersArray.
        /// </summary>
        private readonly IEventFacade _eventFacade;

        /// <summary>
        /// AdBlock and Tracker make up the ad and tracker blocker (the contracts hold no Stalkerware
        /// category); every grouped call for that feature passes both together.
        /// </summary>
        private readonly ManglerCategory[] _adAndTrackerBlockerCategories;
        /// <summary>
        /// Malware and ScamDetection (phishing and scam) make up advanced browsing protection; every
        /// grouped call for that feature passes both together.
        /// </summary>
        private readonly ManglerCategory[] _advancedBrowsingProtectionCategories;

        /// <summary>
        /// The grouped category arrays are built once here, so every grouped call passes the same
        /// array instances instead of allocating new ones.
        /// </summary>
        public WebProtectionService(IWebProtectionApi api, IEventFacade eventFacade)
        {
            _api = api;
            _eventFacade = eventFacade;

            _adAndTrackerBlockerCategories = new[]
            {
                ManglerCategory.AdBlock,
                ManglerCategory.Tracker
            };

            _advancedBrowsingProtectionCategories = new[]
            {
                ManglerCategory.Malware,
                ManglerCategory.ScamDetection
            };
        }

        /// <summary>
        /// Returns the running state only when the call reports success, so callers can tell
        /// "unknown" from "stopped": a result of (false, true) becomes null and (true, false)
        /// becomes false.
        /// </summary>
        public async Task<bool?> IsStarted()
        {
            var (successContainer, isStarted) = await _api.IsStarted().ConfigureAwait(false);

            return successContainer ? isStarted : null;
        }

        public Task<bool> Start(string accessToken)
        {
            return _api.Start(accessToken);
        }

        public Task<bool> Stop()
        {
            return _api.Stop();
        }

        /// <summary>
        /// The success flag of the category query is discarded, so whatever array comes back with
        /// it is mapped and sorted.
        /// </summary>
        public async Task<ThreatCategory[]> GetThreatCategories()
        {
            var (_, webCategories) = await _api.GetCategories().ConfigureAwait(false);
            return MapWebToThreatCategories(webCategories);
        }

        /// <summary>
        /// Each entry's Category is resolved through GetEnumValueByDescription into a
        /// BlockableCategory, which supplies the title (Translate(0)), the description
        /// (Translate(1)), the Category field and the area. Allowed maps to
        /// BlockableCategoryArea.Allowed, and every other value maps to Blocked. CanBeEnabled is
        /// always true. The result is ordered by the numeric value of the resolved category, not by
        /// Id, so the display order follows the enum values.
        /// </summary>
        private static ThreatCategory[] MapWebToThreatCategories(Abstractions.Models.WebCategory[] webCategories)
        {
            return webCategories
                .Select(l => new ThreatCategory
                {
                    Id = l.Id,
                    Title = l.Category.GetEnumValueByDescription<BlockableCategory, ThreatProtectionCategory>().Translate(0),
                    Description = l.Category.GetEnumValueByDescription<BlockableCategory, ThreatProtectionCategory>().Translate(1),
                    Enabled = l.Enabled,
                    CanBeEnabled = true,
                    Category =  l.Category.GetEnumValueByDescription<BlockableCategory, ThreatProtectionCategory>(),
                    CategoryArea = (l.Category
                        .GetEnumValueByDescription<BlockableCategory, ThreatProtectionCategory>() ==
                                    BlockableCategory.Allowed)
                        ? BlockableCategoryArea.Allowed
                        : BlockableCategoryArea.Blocked
                })
                .OrderBy(c => (int)c.Category).ToArray();
        }

        public Task<bool> SetCategoryEnabled(ManglerCategory category, bool enabled)
        {
            return _api.SetCategoryEnabled(category, enabled);
        }

        public Task<Referrer[]> GetAdvancedBrowsingProtectionReferrers()
        {
            return GetReferrers(_advancedBrowsingProtectionCategories);
        }

        public Task<Referrer[]> GetAdAndTrackerBlockerReferrers()
        {
            return GetReferrers(_adAndTrackerBlockerCategories);
        }

        public Task<Referrer[]> GetAdBlockerReferrers()
        {
            return GetReferrers(ManglerCategory.AdBlock);
        }

        public Task<Referrer[]> GetTrackerBlockerReferrers()
        {
            return GetReferrers(ManglerCategory.Tracker);
        }

        public Task<Referrer[]> GetMaliciousWebsiteBlockerReferrers()
        {
            return GetReferrers(ManglerCategory.Malware);
        }

        /// <summary>
        /// This feature reads only ScamDetection.
        /// </summary>
        public Task<Referrer[]> GetScamAndFraudAlertReferrers()
        {
            return GetReferrers(ManglerCategory.ScamDetection);
        }

        /// <summary>
        /// Queries from DateTime.MinValue, so no lower time bound applies, and drops the success
        /// flag. One category gives a single-feature list and two give the combined feature list.
        /// </summary>
        private async Task<Referrer[]> GetReferrers(params ManglerCategory[] categories)
        {
            var (_, referrers) = await _api.GetReferrers(DateTime.MinValue, categories).ConfigureAwait(false);
            return ConvertToReferrersArray(referrers);
        }

        public Task FillWithAdvancedBrowsingProtectionDetectedUrls(Referrer referrer)
        {
            return FillWithDetectedUrls(referrer, _advancedBrowsingProtectionCategories);
        }

        public Task FillWithAdAndTrackerBlockerDetectedUrls(Referrer referrer)
        {
            return FillWithDetectedUrls(referrer, _adAndTrackerBlockerCategories);
        }

        /// <summary>
        /// The referrer is rewritten in place only when the info call succeeds; on failure it keeps
        /// its current trackers unchanged.
        /// </summary>
        private async Task FillWithDetectedUrls(Referrer referrer, ManglerCategory[] categories)
        {
            if ((await _api.GetReferrerInfo(referrer.Id, DateTime.MinValue, categories).ConfigureAwait(false)).IsOk(out var refInfo))
            {
                await GetReferrerInfoAsync(referrer, refInfo).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// A null URL returns an already completed false without calling the API; otherwise the
        /// URL's own ReferrerId and Id identify the filter entry.
        /// </summary>
        public Task<bool> SetAdvancedBrowsingProtectionTrackerBlockedState(DetectedUrl? detectedUrl, bool isBlocked)
        {
            return detectedUrl == null
                ? Task.FromResult(false)
                : _api.SetReferrerUrlFilter(detectedUrl.ReferrerId, detectedUrl.Id,
                    _advancedBrowsingProtectionCategories, isBlocked);
        }

        /// <summary>
        /// Uses the same null guard as the advanced browsing variant, applied to the ad and tracker
        /// categories.
        /// </summary>
        public Task<bool> SetAdAndTrackerBlockerTrackerBlockedState(DetectedUrl? detectedUrl, bool isBlocked)
        {
            return detectedUrl == null
                ? Task.FromResult(false)
                : _api.SetReferrerUrlFilter(detectedUrl.ReferrerId, detectedUrl.Id, _adAndTrackerBlockerCategories,
                    isBlocked);
        }

        /// <summary>
        /// Unlike the two methods above, the single-category setters take raw ids instead of a
        /// DetectedUrl and have no null guard.
        /// </summary>
        public Task<bool> SetAdBlockerBlockedState(int referrerId, int urlId, bool isBlocked)
        {
            return _api.SetReferrerUrlFilter(referrerId, urlId, [ManglerCategory.AdBlock], isBlocked);
        }

        public Task<bool> SetTrackerBlockedState(int referrerId, int urlId, bool isBlocked)
        {
            return _api.SetReferrerUrlFilter(referrerId, urlId, [ManglerCategory.Tracker], isBlocked);
        }

        public Task<bool> SetMaliciousWebsiteBlockerBlockedState(int referrerId, int urlId, bool isBlocked)
        {
            return _api.SetReferrerUrlFilter(referrerId, urlId, [ManglerCategory.Malware], isBlocked);
        }

        public Task<bool> SetScamAndFraudAlertBlockedState(int referrerId, int urlId, bool isBlocked)
        {
            return _api.SetReferrerUrlFilter(referrerId, urlId, [ManglerCategory.ScamDetection], isBlocked);
        }

        /// <summary>
        /// Applies isBlocked to every URL under the referrer for both categories of the feature in
        /// one call.
        /// </summary>
        public Task<bool> SetAdvancedBrowsingProtectionAllTrackersState(Referrer referrer, bool isBlocked)
        {
            return _api.SetAllReferrerUrlFilters(referrer.Id, _advancedBrowsingProtectionCategories, isBlocked);
        }

        public Task<bool> SetAdAndTrackerBlockerAllTrackersState(Referrer referrer, bool isBlocked)
        {
            return _api.SetAllReferrerUrlFilters(referrer.Id, _adAndTrackerBlockerCategories, isBlocked);
        }

        /// <summary>
        /// Each Allow method differs from its Block counterpart below only in the final flag passed
        /// to SetReferrerFilter: false here, true there.
        /// </summary>
        public Task<bool> AllowAdvancedBrowsingProtectionReferrer(int referrerId)
        {
            return _api.SetReferrerFilter(referrerId, _advancedBrowsingProtectionCategories, false);
        }

        public Task<bool> AllowMaliciousWebsiteBlockerReferrer(int referrerId)
        {
            return _api.SetReferrerFilter(referrerId, [ManglerCategory.Malware], false);
        }

        public Task<bool> AllowScamAndFraudAlertReferrer(int referrerId)
        {
            return _api.SetReferrerFilter(referrerId, [ManglerCategory.ScamDetection], false);
        }

        public Task<bool> AllowAdAndTrackerBlockerReferrer(int referrerId)
        {
            return _api.SetReferrerFilter(referrerId, _adAndTrackerBlockerCategories, false);
        }

        public Task<bool> AllowAdBlockerReferrer(int referrerId)
        {
            return _api.SetReferrerFilter(referrerId, [ManglerCategory.AdBlock], false);
        }

        public Task<bool> AllowTrackerBlockerReferrer(int referrerId)
        {
            return _api.SetReferrerFilter(referrerId, [ManglerCategory.Tracker], false);
        }


        public Task<bool> BlockAdvancedBrowsingProtectionReferrer(int referrerId)
        {
            return _api.SetReferrerFilter(referrerId, _advancedBrowsingProtectionCategories, true);
        }

        public Task<bool> BlockMaliciousWebsiteBlockerReferrer(int referrerId)
        {
            return _api.SetReferrerFilter(referrerId, [ManglerCategory.Malware], true);
        }

        public Task<bool> BlockScamAndFraudAlertReferrer(int referrerId)
        {
            return _api.SetReferrerFilter(referrerId, [ManglerCategory.ScamDetection], true);
        }

        public Task<bool> BlockAdAndTrackerBlockerReferrer(int referrerId)
        {
            return _api.SetReferrerFilter(referrerId, _adAndTrackerBlockerCategories, true);
        }

        public Task<bool> BlockAdBlockerReferrer(int referrerId)
        {
            return _api.SetReferrerFilter(referrerId, [ManglerCategory.AdBlock], true);
        }

        public Task<bool> BlockTrackerBlockerReferrer(int referrerId)
        {
            return _api.SetReferrerFilter(referrerId, [ManglerCategory.Tracker], true);
        }

        /// <summary>
        /// Takes no categories, unlike the ClearStats and ClearReferrerStats calls below.
        /// </summary>
        public Task<bool> ClearHistory()
        {
            return _api.ClearHistory();
        }

        public Task<bool> ClearAdvancedBrowsingProtectionStats()
        {
            return _api.ClearStats(_advancedBrowsingProtectionCategories);
        }

        /// <summary>
        /// This clears ScamDetection together with Malware, while the matching remove-from-history
        /// call below clears only Malware.
        /// </summary>
        public Task<bool> ClearMaliciousWebsiteBlockerStats()
        {
            return _api.ClearStats([ManglerCategory.Malware, ManglerCategory.ScamDetection]);
        }

        public Task<bool> ClearScamAndFraudAlertStats()
        {
            return _api.ClearStats([ManglerCategory.ScamDetection]);
        }

        public Task<bool> ClearAdAndTrackerBlockerStats()
        {
            return _api.ClearStats(_adAndTrackerBlockerCategories);
        }

        public Task<bool> ClearAdBlockerStats()
        {
            return _api.ClearStats([ManglerCategory.AdBlock]);
        }

        public Task<bool> ClearTrackerBlockerStats()
        {
            return _api.ClearStats([ManglerCategory.Tracker]);
        }

        public Task<bool> SetFeatureConfig(string config)
        {
            return _api.SetFeatureConfig(config);
        }

        public Task<bool> SetLanguage(string language)
        {
            return _api.SetLanguage(language);
        }

        /// <summary>
        /// Clears the stats of one referrer for the feature's categories, leaving other referrers'
        /// stats in place.
        /// </summary>
        public Task<bool> RemoveAdvancedBrowsingProtectionReferrerFromHistory(int referrerId)
        {
            return _api.ClearReferrerStats(referrerId, _advancedBrowsingProtectionCategories);
        }

        public Task<bool> RemoveMaliciousWebsiteBlockerReferrerFromHistory(int referrerId)
        {
            return _api.ClearReferrerStats(referrerId, [ManglerCategory.Malware]);
        }

        public Task<bool> RemoveScamAndFraudAlertReferrerFromHistory(int referrerId)
        {
            return _api.ClearReferrerStats(referrerId, [ManglerCategory.ScamDetection]);
        }

        public Task<bool> RemoveAdAndTrackerBlockerReferrerFromHistory(int referrerId)
        {
            return _api.ClearReferrerStats(referrerId, _adAndTrackerBlockerCategories);
        }

        public Task<bool> RemoveAdBlockerReferrerFromHistory(int referrerId)
        {
            return _api.ClearReferrerStats(referrerId, [ManglerCategory.AdBlock]);
        }

        public Task<bool> RemoveTrackerBlockerReferrerFromHistory(int referrerId)
        {
            return _api.ClearReferrerStats(referrerId, [ManglerCategory.Tracker]);
        }

        /// <summary>
        /// Returns only the payload (Item2) of the version tuple; the success flag is dropped, so a
        /// failed call returns whatever value the API placed there.
        /// </summary>
        public async Task<string> GetLibmanglerVersion() => (await _api.GetLibmanglerVersion().ConfigureAwait(false)).Item2;

        /// <summary>
        /// The dates pass straight through, whereas the statistics bridge computes local-midnight
        /// bounds before calling the same API.
        /// </summary>
        public async Task<WebProtectionDailySummary[]> GetDailySummary(DateTime dateFrom, DateTime dateTo) =>
            (await _api.GetDailySummary(dateFrom, dateTo).ConfigureAwait(false)).Item2;

        /// <summary>
        /// Rebuilds the referrer's tracker list from scratch. The list is cleared first so URLs
        /// from an earlier fill don't pile up, then every URL of every ReferrerInfo is added. A URL
        /// whose filter state is Allow or AllowOverride is marked allowlisted and given
        /// BlockableCategory.Allowed; any other state takes the mapped category of its
        /// ReferrerInfo. For example, an AllowOverride URL inside a Malware info still ends up
        /// Allowed.
        /// </summary>
        private static Task GetReferrerInfoAsync(Referrer referrer, ReferrerInfo[] refInfo)
        {
            referrer.ClearTrackers();

            foreach (var reInfo in refInfo)
            {
                foreach (var reInfoUrl in reInfo.Urls)
                {
                    DetectedUrl? detectedUrl = new DetectedUrl
                    {
                        Id = reInfoUrl.UrlId,
                        Url = reInfoUrl.Url,
                        IsAllowlisted = reInfoUrl.FilterState is FilterState.Allow or FilterState.AllowOverride,
                        ThreatCategory = (reInfoUrl.FilterState is FilterState.Allow or FilterState.AllowOverride)
                            ? BlockableCategory.Allowed
                            : reInfo.Category.GetEnumValueByDescription<BlockableCategory, ThreatProtectionCategory>(),
                        ReferrerId = referrer.Id,
                        TimeStamp = reInfoUrl.Timestamp
                    };

                    referrer.AddTracker(detectedUrl);
                }
            }

            // Called once after both loops rather than once per URL, so it runs over the complete
            // list.
            referrer.RemoveAlreadyAllowedDuplications();

            // All the work above is synchronous, so an already completed task is returned.
            return Task.CompletedTask;
        }

        /// <summary>
        /// Each contract referrer becomes a UI Referrer bound to _eventFacade. Counts, block state
        /// and timestamp are taken from the contract item, and the detected trackers go through
        /// ThreatProtectionMapper.MapList. Array.ConvertAll keeps the input order and length.
        /// </summary>
        private Referrer[] ConvertToReferrersArray(global::ThreatProtection.Contracts.Ipc.Models.WebMonitor.Referrer[] referrers)
        {
            return Array.ConvertAll(referrers, item => new Referrer(_eventFacade)
            {
                Id = item.ReferrerId,
                Name = item.ReferrerName,
                IsBlocked = item.IsBlocked,
                BlockedCount = item.BlockedCount,
                AllowedItemsCount = item.AllowedCount,
                Timestamp = item.Timestamp,
                DetectedTrackers = ThreatProtectionMapper.MapList(item.DetectedTrackers)
            });
        }

        /// <summary>
        /// Unlike the other readers, this returns the raw contract referrers without UI mapping,
        /// limited to take items from startDate; the success flag is dropped.
        /// </summary>
        public async Task<global::ThreatProtection.Contracts.Ipc.Models.WebMonitor.Referrer[]> GetReferrersLimitedContract(
            DateTime startDate,
            int take,
            params ManglerCategory[] categories)
        {
            var (_, referrers) = await _api.GetReferrersLimited(startDate, take, categories).ConfigureAwait(false);
            return referrers;
        }
    }
}
