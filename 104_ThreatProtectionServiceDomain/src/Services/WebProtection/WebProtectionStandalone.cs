/*
 * Wraps a web protection adapter in a start and stop lifecycle, and routes category, filter,
 * history and referrer requests to it only while it is running. One static semaphore serializes
 * Start and Stop across every instance. The started and stop-in-progress flags together form the
 * running gate; while it is closed, most public methods return empty results or do nothing. Start
 * checks the token and folder, removes an incompatible database, configures the adapter in a fixed
 * order and then applies feature flags and category defaults. Feature flag values are cached so
 * the adapter is only called on a real change, and Stop clears that cache so the next Start sends
 * them again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.ErrorDrain.Types;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.FendaTo.Core.Interfaces;
using ThreatProtection.Contracts;
using ThreatProtection.Contracts.WebMonitor;
using ThreatProtection.Contracts.WebProtection;
using ThreatProtectionService.Core.Configuration;
using ThreatProtectionService.Core.Extensions;
using ThreatProtectionService.Core.Interfaces;
using ThreatProtectionService.Core.Interfaces.WebMonitor;
using ThreatProtectionService.Core.Models.WebMonitor;
using ThreatProtectionService.Domain.Interfaces;
using ThreatProtectionService.Infrastructure.Extensions;
using ThreatProtectionService.Infrastructure.Interfaces;

namespace ThreatProtectionService.Domain.Services.WebProtection
{
    public sealed partial class WebProtectionStandalone : IRequireToken
    {
        /// <summary>
        /// Static with a count of one, so Start and Stop exclude each other across all instances of
        /// this class, not just within one instance.
        /// </summary>
        private static readonly SemaphoreSlim Semaphore = new SemaphoreSlim(1, 1);

        private readonly IWebProtectionAdapter _webProtectionAdapter;
        private readonly IOptionsMonitor<ThreatProtectionFeatureConfig> _featureConfig;
        private readonly IDateTimeCheckHelper _dateTimeCheckHelper;
        private readonly ILibmanglerDbCompatibilityChecker _libmanglerDbCompatibilityChecker;
        private readonly IPerformanceLogger _performanceLogger;
        private readonly ILogger<WebProtectionStandalone> _logger;
        private readonly IDeveloperAnalytics _developerAnalytics;
        private readonly IWebProtectionHistoryProvider _webProtectionHistoryProvider;
        private readonly IReferrersProvider _referrersProvider;
        private readonly IOptionsMonitor<ThreatProtectionSettings> _settings;

        /// <summary>
        /// Volatile because public methods read these flags without taking the semaphore; IsRunning
        /// needs started to be true and stop-in-progress to be false.
        /// </summary>
        private volatile bool _started;
        private volatile bool _stopInProgress;
        /// <summary>
        /// Limits the full error report for a failed TTL cleanup during referrer queries to the
        /// first failure in each started session; Stop resets it.
        /// </summary>
        private volatile bool _hasGetReferrersSentErrorReport;
        /// <summary>
        /// Null means no value has been sent to the adapter yet, so the first toggle call always
        /// reaches the adapter, because null never equals true or false.
        /// </summary>
        private bool? _developerEventsEnabled;
        private bool? _extendedErrorLoggingEnabled;
        /// <summary>
        /// Holds DateTime.MinValue until the first cleanup. Start then sets it through an
        /// unthrottled cleanup.
        /// </summary>
        private DateTime _lastTTLCleanTime;

        public bool IsStarted => _started;

        public WebProtectionStandalone(
            IWebProtectionAdapter webProtectionAdapter,
            IOptionsMonitor<ThreatProtectionFeatureConfig> featureConfig,
            IDateTimeCheckHelper dateTimeCheckHelper,
            ILibmanglerDbCompatibilityChecker libmanglerDbCompatibilityChecker,
            IPerformanceLogger performanceLogger,
            ILogger<WebProtectionStandalone> logger,
            IDeveloperAnalytics developerAnalytics,
            IWebProtectionHistoryProvider webProtectionHistoryProvider,
            IReferrersProvider referrersProvider,
            IOptionsMonitor<ThreatProtectionSettings> settings)
        {
            _webProtectionAdapter = webProtectionAdapter;
            _featureConfig = featureConfig;
            _dateTimeCheckHelper = dateTimeCheckHelper;
            _libmanglerDbCompatibilityChecker = libmanglerDbCompatibilityChecker;
            _logger = logger;
            _developerAnalytics = developerAnalytics;
            _performanceLogger = performanceLogger;
            _webProtectionHistoryProvider = webProtectionHistoryProvider;
            _referrersProvider = referrersProvider;
            _settings = settings;

            // Registers a callback for feature config changes. The handler ignores updates while
            // the service is not running, and Start applies the current values itself.
            _featureConfig.OnChange(
                config => (config.IsDeveloperEventsEnabled, config.IsExtendedErrorLoggingEnabled),
                opt => HandleFeatureConfigUpdate(opt));
        }

        public Task Initialize()
        {
            _logger.LogInformation("Web protection - Nothing to initialize, libmangler comes up with the feature");
            return Task.CompletedTask;
        }

        public async Task Start(string accessToken, CancellationToken ct)
        {
            // Records whether the semaphore was actually taken. If WaitAsync throws on
            // cancellation, the finally block must not call Release, because that would raise the
            // count above its maximum of one and throw SemaphoreFullException.
            var acquired = false;
            try
            {
                await Semaphore.WaitAsync(ct);
                acquired = true;

                // A repeated Start while running is a no-op and keeps the existing token.
                if (IsRunning())
                {
                    _logger.LogInformation("Web protection - Already started");
                    return;
                }

                _logger.LogInformation("Web protection - Starting");

                // An empty token sends an analytics event and throws. The outer catch logs and
                // rethrows, and finally releases the semaphore.
                if (string.IsNullOrEmpty(accessToken))
                {
                    _developerAnalytics.SendDeveloperAnalyticsEvent(
                        "Starting web protection failed. Token is null or empty.",
                        LogLevel.Error);
                    throw new InvalidOperationException("Provided token was null or empty")
                        .WithReason("Null Token");
                }

                // CreateDirectory does nothing if the folder exists; a null path throws before
                // anything touches the adapter.
                Directory.CreateDirectory(_settings.CurrentValue.ThreatProtectionFolderPath
                    ?? throw new InvalidOperationException("ThreatProtectionFolderPath not defined.")
                        .WithReason("Path Not Set"));

                // Runs before the adapter's Init call, against the folder that was just made sure
                // to exist.
                _libmanglerDbCompatibilityChecker.DeleteIncompatibleDb(
                    _webProtectionAdapter.Version(),
                    _settings.CurrentValue.ThreatProtectionFolderPath);

                // The order matters: Init comes first, then endpoint, renew callback, self-healing
                // and token, and Start comes last, so the adapter starts with its token already
                // set. The whole sequence is timed under the "WebProtectionStart" label.
                _performanceLogger.LogExecutionTime(() =>
                {
                    var endpoint = _settings.CurrentValue.WebMonitoringEndpoint
                        ?? throw new InvalidOperationException("WebMonitoringEndpoint not defined.");

                    _webProtectionAdapter.Init();
                    _webProtectionAdapter.SetEndpoint(endpoint);
                    _webProtectionAdapter.SetRenewTokenCallback();
                    _webProtectionAdapter.EnableTokenSelfHealing();
                    _webProtectionAdapter.SetToken(accessToken);
                    _webProtectionAdapter.Start();
                }, "WebProtectionStart");

                // The categories are read after the adapter starts, fed back as the mapping, and
                // reused below to reset category values.
                WebCategory[] categories = _webProtectionAdapter.GetCategories();
                _webProtectionAdapter.UpdateCategoryMapping(categories);

                _logger.LogInformation("Web protection - Start completed");
                // The flags are set before the toggles and TTL cleanup, because those check
                // IsRunning and would return early otherwise.
                _started = true;
                _stopInProgress = false;

                ToggleDeveloperEvents(_featureConfig.CurrentValue.IsDeveloperEventsEnabled);
                var config = _featureConfig.CurrentValue;
                // Extended error logging is turned on only when developer events are also enabled;
                // for example, developer events false and extended logging true sends false.
                ToggleExtendedErrorLogging(config is not null
                    && config.IsDeveloperEventsEnabled
                    && config.IsExtendedErrorLoggingEnabled);

                // A failed TTL cleanup is reported but does not fail Start.
                try
                {
                    ClearTtlHistory(checkInterval: false);
                }
                catch (Exception ex)
                {
                    _logger.LogErrorReport(ex, "Web Protection, Start. Cannot clear TTL history");
                }

                // These two categories keep their current setting. Every other category returned
                // by the adapter is disabled below.
                var ignoredCategories = new[]
                {
                    ManglerCategory.JALTERIXAgeRestricted,
                    ManglerCategory.JALTERIXCommunicationServices,
                };

                ResetCategoriesValues(
                    categories.Where(x => !ignoredCategories.Contains(x.Category.ToManglerCategory())));

                await UpdateWebProtectionHistory();
                _logger.LogInformation("Web protection - Additional start actions completed");
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Web protection - Failed to start");
                throw;
            }
            finally
            {
                if (acquired)
                {
                    Semaphore.Release();
                }
            }
        }

        public async Task Stop()
        {
            try
            {
                // Waits without a cancellation token, so the finally block's Release always
                // matches a taken semaphore once the wait completes.
                await Semaphore.WaitAsync();

                if (!_started)
                {
                    _logger.LogInformation("Web protection - Already stop");
                    return;
                }

                // Setting this first closes the running gate, so concurrent public calls skip the
                // adapter while it is stopping and shutting down.
                _stopInProgress = true;
                // History updates stop before the adapter is stopped.
                _webProtectionHistoryProvider.StopUpdateHistory();
                _logger.LogInformation("Web protection - Stopping");

                _performanceLogger.LogExecutionTime(() =>
                {
                    // Stop comes before Shutdown; both run inside one timed block.
                    _webProtectionAdapter.Stop();
                    _logger.LogInformation("Web protection - Stop completed");

                    _webProtectionAdapter.Shutdown();
                    _logger.LogInformation("Web protection - Shutdown completed");
                }, "WebProtectionStop");

                _started = false;
                _stopInProgress = false;
                // Clearing the cached flags makes the next Start send both values to the adapter
                // again, even if they are unchanged.
                _developerEventsEnabled = null;
                _extendedErrorLoggingEnabled = null;
                _hasGetReferrersSentErrorReport = false;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Web protection - Failed to stop");
                throw;
            }
            finally
            {
                Semaphore.Release();
            }
        }

        public Task Shutdown()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// An empty token is logged and dropped. While not running, a valid token is also dropped,
        /// because Start supplies its own token.
        /// </summary>
        public void SetToken(string token)
        {
            if (string.IsNullOrEmpty(token))
            {
                _logger.LogError("Failed to update web protection token. Token was null or empty");
                return;
            }

            if (IsRunning())
            {
                _webProtectionAdapter.SetToken(token);
            }
        }

        public WebCategory[] GetCategories()
        {
            if (!IsRunning())
            {
                return Array.Empty<WebCategory>();
            }

            return _webProtectionAdapter.GetCategories();
        }

        /// <summary>
        /// Unlike most methods here, this has no running check and always calls the adapter.
        /// </summary>
        public WebProtectionDailySummary[] GetDailySummaries(DateTime from, DateTime to)
        {
            return _webProtectionAdapter.GetDailySummaries(from, to);
        }

        public void SetCategoryEnable(ManglerCategory category, bool enabled)
        {
            if (!IsRunning())
            {
                _logger.LogInformation(
                    "Web protection disabled. SetCategoryEnable, Cannot toggle category {category} to {enable}",
                    category.ToString(),
                    enabled);
                return;
            }

            _webProtectionAdapter.SetCategoryEnable(category, enabled);
        }

        public void SetMultipleCategoriesReferrerUrlFilter(
            int referrerId,
            int urlId,
            ManglerCategory[] categories,
            bool enabled)
        {
            if (!IsRunning())
            {
                return;
            }

            // A urlId of 0 selects the referrer-wide filter instead of the filter for a single
            // URL.
            if (urlId != 0)
            {
                _webProtectionAdapter.SetMultipleCategoriesReferrerUrlFilter(
                    referrerId,
                    urlId,
                    categories,
                    enabled);
            }
            else
            {
                _webProtectionAdapter.SetMultipleCategoriesReferrerFilter(
                    referrerId,
                    categories,
                    enabled);
            }
        }

        public void SetMultipleCategoriesReferrerFilter(
            int referrerId,
            ManglerCategory[] categories,
            bool enabled)
        {
            if (!IsRunning())
            {
                return;
            }

            _webProtectionAdapter.SetMultipleCategoriesReferrerFilter(
                referrerId,
                categories,
                enabled);
        }

        public void ClearCategoriesStats(int referrerId, ManglerCategory[] categories)
        {
            if (!IsRunning())
            {
                return;
            }

            // Filters are cleared before stats for the given referrer and categories.
            _webProtectionAdapter.ClearFiltersByCategories(referrerId, categories);
            _webProtectionAdapter.ClearCategoriesStats(referrerId, categories);
        }

        public void ClearHistory()
        {
            if (!IsRunning())
            {
                _logger.LogInformation("Could not clear history - web protection is not running");
                return;
            }

            _webProtectionAdapter.ClearStats();
            _webProtectionAdapter.ClearFilters();
        }

        public Task<string> LibraryVersion()
        {
            // Wraps the adapter's synchronous version call in a completed task.
            return Task.FromResult(_webProtectionAdapter.Version());
        }

        public void SetFeatureConfig(string config)
        {
            _webProtectionAdapter.SetFeatureConfig(config);
        }

        public void SetLanguage(string language)
        {
            _webProtectionAdapter.SetLanguage(language);
        }

        /// <summary>
        /// Called from the config change callback and ignored while not running. The same rule
        /// applies here as in Start: extended logging needs developer events enabled.
        /// </summary>
        public Task HandleFeatureConfigUpdate(ThreatProtectionFeatureConfig featureConfig)
        {
            if (!IsRunning())
            {
                return Task.CompletedTask;
            }

            ToggleDeveloperEvents(featureConfig.IsDeveloperEventsEnabled);
            ToggleExtendedErrorLogging(featureConfig?.IsDeveloperEventsEnabled == true
                && featureConfig.IsExtendedErrorLoggingEnabled);
            return Task.CompletedTask;
        }

        private void ToggleDeveloperEvents(bool enable)
        {
            // Skips the adapter when the cached value matches the request. For example, cached
            // true with enable true makes no call, while a cached null with either value calls the
            // adapter and caches it.
            if (_developerEventsEnabled == enable || !IsRunning())
            {
                return;
            }

            _developerEventsEnabled = enable;
            _webProtectionAdapter.ToggleDeveloperEvents(enable);
        }

        private void ToggleExtendedErrorLogging(bool enable)
        {
            if (_extendedErrorLoggingEnabled == enable || !IsRunning())
            {
                return;
            }

            _extendedErrorLoggingEnabled = enable;
            _webProtectionAdapter.ToggleExtendedErrorLogging(enable);
        }

        private void ClearTtlHistory(bool checkInterval)
        {
            if (!IsRunning())
            {
                return;
            }

            // When throttled, the cleanup is skipped if the date helper reports that the last
            // clean time, offset by 1, is still later than now. Start passes false to force the
            // cleanup.
            if (checkInterval && _dateTimeCheckHelper.IsLaterThanNow(_lastTTLCleanTime, 1))
            {
                return;
            }

            _logger.LogDebug("Clearing TTL history");
            // The timestamp is recorded before the adapter call, so a failing call still counts
            // for throttling and is not retried on every query.
            _lastTTLCleanTime = DateTime.Now;

            _webProtectionAdapter.ClearTTLHistory(30);
        }

        private bool IsRunning() => _started && !_stopInProgress;

        public Referrer[] GetReferrers(DateTime startDate, params ManglerCategory[] categories)
        {
            if (!IsRunning())
            {
                return Array.Empty<Referrer>();
            }

            // A throttled TTL cleanup runs before each referrer query; its failures are logged and
            // never stop the query.
            TryClearTtlHistory();
            return _referrersProvider.GetReferrers(startDate, categories);
        }

        public Referrer[] GetReferrersLimited(DateTime startDate, int take, ManglerCategory[] categories)
        {
            if (!IsRunning())
            {
                return Array.Empty<Referrer>();
            }

            TryClearTtlHistory();
            return _referrersProvider.GetReferrersLimited(startDate, take, categories);
        }

        public bool StatsHaveChanged(ManglerCategory[] categories)
        {
            if (!IsRunning())
            {
                return false;
            }

            return _webProtectionAdapter.StatsHaveChanged(categories);
        }

        private void TryClearTtlHistory()
        {
            try
            {
                ClearTtlHistory(checkInterval: true);
            }
            catch (Exception ex)
            {
                // The first failure in a session goes out as a full error report, and later
                // failures are logged as plain errors.
                if (!_hasGetReferrersSentErrorReport)
                {
                    _logger.LogErrorReport(ex, "Web Protection, GetReferrers. Cannot clear TTL history");
                    _hasGetReferrersSentErrorReport = true;
                }
                else
                {
                    _logger.LogError(ex, "Web Protection, GetReferrers. Cannot clear TTL history");
                }
            }
        }

        public ReferrerInfo[] GetReferrerInfo(int refId, DateTime startDate, params ManglerCategory[] categories)
        {
            if (!IsRunning())
            {
                return Array.Empty<ReferrerInfo>();
            }

            return _referrersProvider.GetReferrerInfo(refId, startDate, categories);
        }

        public void SetAllCategoriesReferrerUrlFilter(
            int referrerId,
            ManglerCategory[] categories,
            bool enabled)
        {
            if (!IsRunning())
            {
                return;
            }

            // Keeps the referrer's entries whose category is requested and flattens their URLs.
            // The filter is then set for each URL with the full category array. For example,
            // entries A with URLs 1 and 2 and B with URL 3, given categories [A], make two calls,
            // for URLs 1 and 2.
            _webProtectionAdapter.GetReferrer(referrerId)
                .Where(x => categories.Contains(x.Category.ToManglerCategory()))
                .SelectMany(refInfo => refInfo.Urls)
                .ToList()
                .ForEach(urlInfo =>
                {
                    _webProtectionAdapter.SetMultipleCategoriesReferrerUrlFilter(
                        referrerId,
                        urlInfo.UrlId,
                        categories,
                        enabled);
                });
        }

        public void ClearStatsByCategories(ManglerCategory[] categories)
        {
            if (!IsRunning())
            {
                _logger.LogInformation(
                    "Could not clear stats - web protection is not running for {categoryIds}",
                    string.Join(',', categories));
                return;
            }

            // Each listed referrer's details are checked again for a requested category before its
            // filters and stats are cleared. Blocked attempts are then cleared once for all the
            // given categories.
            var referrers = _webProtectionAdapter.GetReferrersList(categories);
            foreach (var referrer in referrers)
            {
                var referrerInfo = _webProtectionAdapter.GetReferrer(referrer.ReferrerId);
                if (referrerInfo.Any(x => categories.Contains(x.Category.ToManglerCategory())))
                {
                    _webProtectionAdapter.ClearFiltersByCategories(referrer.ReferrerId, categories);
                    _webProtectionAdapter.ClearCategoriesStats(referrer.ReferrerId, categories);
                }
            }

            _webProtectionAdapter.ClearBlockedAttemptsByCategories(categories);
        }

        private void ResetCategoriesValues(IEnumerable<WebCategory> categories)
        {
            // Disables each given category; this is called from Start after excluded categories
            // have been filtered out.
            foreach (var category in categories)
            {
                _webProtectionAdapter.SetCategoryEnable(category.Category.ToManglerCategory(), false);
            }
        }
    }
}
