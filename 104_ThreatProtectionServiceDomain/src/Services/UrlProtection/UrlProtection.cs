/*
 * Wraps a URL protection adapter so it is started at most once, needs an access token first, and
 * rejects calls while it is not running. Start and Stop share one static semaphore, so lifecycle
 * changes never overlap, even across instances. Start needs SetToken to have run, creates the data
 * folder, then runs the adapter's Init, SetEndpoint, SetToken and Start in that order. Both
 * methods log failures instead of rethrowing them, so callers learn the outcome from IsStarted.
 * Every other public method except NsamwVersion calls ValidateStarted before forwarding to the
 * adapter.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using ThreatProtectionService.Core.Enums;
using ThreatProtectionService.Core.Interfaces;
using ThreatProtectionService.Core.Interfaces.Settings;
using ThreatProtectionService.Core.Interfaces.UrlMonitor;
using ThreatProtectionService.Core.Models.UrlMonitor;

namespace ThreatProtectionService.Domain.Services.UrlProtection
{
    public class UrlProtection : IUrlProtection, IThreatProtectionService, IRequireToken
    {
        private readonly IUrlProtectionAdapter _urlProtectionAdapter;
        private readonly IThreatProtectionSettings _settings;
        private readonly ILogger _logger;
        /// <summary>
        /// Static with a count of one, so only one Start or Stop runs at a time across every
        /// instance of this class.
        /// </summary>
        private static readonly SemaphoreSlim Semaphore = new SemaphoreSlim(1, 1);

        private bool _started;
        private string _accessToken;

        public bool IsStarted => _started;

        public UrlProtection(
            IUrlProtectionAdapter urlProtectionAdapter,
            IThreatProtectionSettings settings,
            ILogger logger)
        {
            _urlProtectionAdapter = urlProtectionAdapter;
            _settings = settings;
            _logger = logger;
        }

        public async Task Start()
        {
            try
            {
                await Semaphore.WaitAsync();
                // A repeated Start returns early, and the finally block still releases the
                // semaphore.
                if (_started)
                {
                    return;
                }
                _logger.Info("Starting url protection");

                // The token check runs before any side effects. The exception is caught below, so
                // Start returns normally with IsStarted still false.
                if (_accessToken == null)
                {
                    throw new InvalidOperationException("No token found");
                }
                
                var settings = _settings.Get();
                Directory.CreateDirectory(settings.ThreatProtectionFolderPath);
                _urlProtectionAdapter.Init();
                _urlProtectionAdapter.SetEndpoint(settings.UrlMonitoringEndpoint);
                _urlProtectionAdapter.SetToken(_accessToken);
                _urlProtectionAdapter.Start();

                // The flag is set only after all adapter steps succeed. If any step throws, it
                // stays false and a later Start runs the whole sequence again.
                _started = true;
            }
            catch (Exception e)
            {
                // The exception is logged and not rethrown, so callers of Start never see it.
                _logger.Error("Failed to start URL protection", e);
            }
            finally
            {
                Semaphore.Release();
            }
        }

        public async Task Stop()
        {
            try
            {
                await Semaphore.WaitAsync();
                if (!_started)
                {
                    return;
                }
                _logger.Info("Stopping url protection");

                // The adapter is stopped before it is shut down.
                _urlProtectionAdapter.Stop();
                _logger.Info("Url protection STOP finished");

                _urlProtectionAdapter.Shutdown();
                _logger.Info("Url protection SHUTDOWN finished");

                // If Stop or Shutdown throws, the flag stays true, so a later Stop call tries the
                // teardown again.
                _started = false;
            }
            catch (Exception e)
            {
                _logger.Error("Failed to stop URL protection",e);
            }
            finally
            {
                Semaphore.Release();
            }
        }

        public void SetToken(string token)
        {
            // The stored token is used by the next Start. If the adapter is already running, the
            // token is also pushed to it at once.
            _accessToken = token;
            if (_started)
            {
                _urlProtectionAdapter.SetToken(token);
            }
        }

        public Referrer[] GetReferrers(DateTime sinceDateTime)
        {
            ValidateStarted();
            return _urlProtectionAdapter.GetReferrers(sinceDateTime);
        }

        public ReferrerInfo[] GetReferrerInfo(int refId, DateTime sinceDateTime)
        {
            ValidateStarted();
            return _urlProtectionAdapter.GetReferrerInfo(refId, sinceDateTime);
        }

        public UrlCategory[] GetCategories()
        {
            ValidateStarted();
            return _urlProtectionAdapter.GetCategories();
        }

        public void SetCategoryEnable(int categoryId, bool enabled)
        {
            ValidateStarted();
            _urlProtectionAdapter.SetCategoryEnable(categoryId, enabled);
        }

        public void SetReferrerUrlFilter(int referrerId, int urlId, ReferrerFilterState state)
        {
            ValidateStarted();
            _urlProtectionAdapter.SetReferrerUrlFilter(referrerId, urlId, state);
        }

        public void SetReferrerAllUrlsFilter(int referrerId, ReferrerFilterState state)
        {
            ValidateStarted();
            _urlProtectionAdapter.SetReferrerAllUrlsFilter(referrerId, state);
        }

        public void SetReferrerFilter(int referrerId, ReferrerFilterState state)
        {
            ValidateStarted();
            _urlProtectionAdapter.SetReferrerFilter(referrerId, state);
        }

        /// <summary>
        /// Clears both the stats and the filters for one referrer. The parameterless overload
        /// clears them for all referrers, and ClearStats clears stats only.
        /// </summary>
        public void ClearHistory(int referrerId)
        {
            ValidateStarted();
            _urlProtectionAdapter.ClearStats(referrerId);
            _urlProtectionAdapter.ClearFilters(referrerId);
        }

        public void ClearHistory()
        {
            ValidateStarted();
            _urlProtectionAdapter.ClearStats();
            _urlProtectionAdapter.ClearFilters();
        }

        public void ClearStats()
        {
            ValidateStarted();
            _urlProtectionAdapter.ClearStats();
        }

        /// <summary>
        /// This method has no started check, so it reaches the adapter even before Start.
        /// </summary>
        public string NsamwVersion()
        {
            return _urlProtectionAdapter.Version();
        }

        /// <summary>
        /// Unlike the errors inside Start and Stop, this exception reaches the caller.
        /// </summary>
        private void ValidateStarted()
        {
            if (!_started)
            {
                throw new InvalidOperationException("Url protection is not started");
            }
        }
    }
}
