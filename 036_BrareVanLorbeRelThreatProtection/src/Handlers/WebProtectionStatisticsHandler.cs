/*
 * Publishes web protection statistics every 60 seconds, but only while the state machine's
 * ad/tracker blocker or advanced browsing protection is on. Changes to those two properties start
 * or stop the periodic task. Each tick cancels the previous run through the shared _cts. It then
 * starts a background run that picks the Phase3 or the older statistics path from feature config
 * and publishes the result through the event facade. Dispose stops the task and removes both
 * property handlers.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;using BrareVan.LorbeRel.ThreatProtection.Abstractions;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Messages.Statistics;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using Referrer = BrareVan.LorbeRel.ThreatProtection.UI.Models.Referrer;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Web;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.PeriodicTasks.Interfaces;
using LorbeRel.Shared;
using Microsoft.Extensions.Logging;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Handlers
{
    internal class WebProtectionStatisticsHandler : IDisposable
    {
        private readonly IThreatProtectionStateMachine _stateMachine;
        private readonly IWebProtectionService _webProtectionService;
        private readonly IEventFacade _eventFacade;
        private readonly IPeriodicTask _periodicTask;
        private readonly IThreatProtectionFeatureConfig _featureConfig;
        /// <summary>
        /// Replaced on each tick; holds the token of the most recent background run so the next
        /// tick, or a cancelled tick, can cancel it.
        /// </summary>
        private CancellationTokenSource? _cts;

        /// <summary>
        /// Used both when the periodic task is created and again in SetInterval before each start.
        /// </summary>
        private readonly TimeSpan _interval = TimeSpan.FromSeconds(60);

        public WebProtectionStatisticsHandler(
            IThreatProtectionStateMachine stateMachine,
            IWebProtectionService webProtectionService,
            IEventFacade eventFacade,
            IPeriodicTaskFactory periodicTaskFactory,
            IThreatProtectionFeatureConfig featureConfig)
        {
            _stateMachine = stateMachine;
            _webProtectionService = webProtectionService;
            _eventFacade = eventFacade;
            _featureConfig = featureConfig;
            _periodicTask = periodicTaskFactory.Create(_interval);

            // Weak subscriptions filtered by property name, so only these two properties start or
            // stop the task. Changes to the four Phase3 feature states do not.
            PropertyChangedEventManager.AddHandler(_stateMachine, HandleUpdateWebProtectionReferrers, "AdvancedBrowsingProtectionState");
            PropertyChangedEventManager.AddHandler(_stateMachine, HandleUpdateWebProtectionReferrers, "AdAndTrackerBlockerState");
        }

        /// <summary>
        /// Reads both states on each call, whatever property fired. If either is On the task
        /// starts; if both are Off it stops. Any other mix of states leaves the task as it is.
        /// </summary>
        internal void HandleUpdateWebProtectionReferrers(object? sender, PropertyChangedEventArgs args)
        {
            if (
                _stateMachine!.AdAndTrackerBlockerState == ThreatProtectionFeatureState.On ||
                _stateMachine!.AdvancedBrowsingProtectionState == ThreatProtectionFeatureState.On)
            {
                SetupTimers();
            }

            // Matches only when both states are exactly Off.
            if (_stateMachine is
                {
                    AdAndTrackerBlockerState: ThreatProtectionFeatureState.Off,
                    AdvancedBrowsingProtectionState: ThreatProtectionFeatureState.Off
                })
            {
                StopTimers();
            }
        }

        private void SetupTimers()
        {
            // Guards against repeated On notifications restarting a task that is already running.
            if (_periodicTask.IsRunning)
            {
                return;
            }

            _periodicTask.SetInterval(_interval);
            _periodicTask.Start(UpdateReferrersCountAsync, true);
        }

        private void StopTimers()
        {
            _periodicTask.Stop();
        }

        private async Task UpdateReferrersCountAsync(CancellationToken ctx)
        {
            // When the periodic task's own token is cancelled, the in-flight run is cancelled too
            // and no new one starts.
            if (ctx.IsCancellationRequested)
            {
                _cts?.Cancel();
                return;
            }

            // Cancels the previous run before starting another, so a run still going after 60
            // seconds is cancelled at the next tick.
            CancelPreviousTaskIfRunning();

            // _cts was just replaced, so the None fallback is not reached on this path.
            var ct = _cts?.Token ?? CancellationToken.None;
            // Runs in the background and is not awaited, so the tick returns at once; SafeIgnore
            // is applied to the discarded task.
            var referrersCountResult = Task.Run(async () =>
            {
                // The Phase3 flag is read on every run, so flipping it takes effect at the next
                // tick.
                var statistics = await _featureConfig.IsPhase3Enabled(ct) ? await GetWebProtectionStatisticsTp3Async(ct) : await GetWebProtectionStatisticsAsync(ct);

                await _eventFacade.PublishAsync(statistics, ct);
            }, ct);
            _ = referrersCountResult.SafeIgnore();
        }

        /// <summary>
        /// Cancels and disposes the old source before creating the new one, so only one source
        /// exists at a time.
        /// </summary>
        private void CancelPreviousTaskIfRunning()
        {
            _cts?.Cancel();
            _cts?.Dispose();
            _cts = new CancellationTokenSource();
        }

        /// <summary>
        /// The older path fills only AdsAndTrackersCount and AdvancedBrowsingProtectionCount.
        /// </summary>
        private async Task<WebProtectionStatistics> GetWebProtectionStatisticsAsync(CancellationToken ct)
        {
            var statistics = new WebProtectionStatistics();

            var referrersCount = await _webProtectionService.GetReferrersCount();
            statistics.AdsAndTrackersCount = referrersCount;

            var maliciousWebsitesCount = await _webProtectionService.GetMaliciousWebsitesCount();
            statistics.AdvancedBrowsingProtectionCount = maliciousWebsitesCount;

            return statistics;
        }

        /// <summary>
        /// Each of the four features is queried only when its state is On. The fields for a feature
        /// that is off keep the values a new WebProtectionStatistics has.
        /// </summary>
        private async Task<WebProtectionStatistics> GetWebProtectionStatisticsTp3Async(CancellationToken ct)
        {
            var statistics = new WebProtectionStatistics();

            if (_stateMachine.MaliciousWebsiteBlockerState == ThreatProtectionFeatureState.On)
            {
                var result = await GetStatisticsFromReferrers(
                    _webProtectionService.GetMaliciousWebsiteBlockerReferrers,
                    _webProtectionService.FillWithMaliciousWebsiteBlockerUrls);

                statistics.MaliciousWebsitesCount = result.totalCount;
                statistics.MaliciousWebsitesUnblockedCount = result.unblockedCount;
            }

            if (_stateMachine.ScamAndFraudAlertState == ThreatProtectionFeatureState.On)
            {
                var result = await GetStatisticsFromReferrers(
                    _webProtectionService.GetScamAndFraudAlertReferrers,
                    _webProtectionService.FillWithScamAndFraudAlertDetectedUrls);

                statistics.ScamAndFraudAlertCount = result.totalCount;
                statistics.ScamAndFraudAlertUnblockedCount = result.unblockedCount;
            }

            if (_stateMachine.AdBlockerState == ThreatProtectionFeatureState.On)
            {
                var result = await GetStatisticsFromReferrers(
                    _webProtectionService.GetAdBlockerReferrers,
                    _webProtectionService.FillWithAdBlockerDetectedUrls);

                statistics.AdsCount = result.totalCount;
                statistics.AdsUnblockedCount = result.unblockedCount;
            }

            if (_stateMachine.TrackerBlockerState == ThreatProtectionFeatureState.On)
            {
                var result = await GetStatisticsFromReferrers(
                    _webProtectionService.GetTrackerBlockerReferrers,
                    _webProtectionService.FillWithTrackerBlockerDetectedUrls);

                statistics.TrackersCount = result.totalCount;
                statistics.TrackersUnblockedCount = result.unblockedCount;
            }

            return statistics;
        }

        /// <summary>
        /// Gets the referrers, awaits fillTask for all of them in parallel, then counts. The total
        /// counts non-allowlisted detected trackers on blocked referrers; unblocked counts
        /// referrers that are not blocked. For example, blocked A with trackers [x allowlisted, y,
        /// z] and unblocked B with [w] give (2, 1). An empty array gives (0, 0).
        /// </summary>
        private static async Task<(int totalCount, int unblockedCount)> GetStatisticsFromReferrers(Func<Task<Referrer[]>> getTask, Func<Referrer, Task> fillTask)
        {
            var referrers = await getTask.Invoke();

            // All fills finish before counting, so the counts see every filled referrer.
            await Task.WhenAll(referrers.Select(fillTask));

            var totalCount = referrers.Where(x => x.IsBlocked).SelectMany(x => x.DetectedTrackers).Where(c => !c.IsAllowlisted).Count();
            var unblockedCount = referrers.Count(r => !r.IsBlocked);

            return (totalCount, unblockedCount);
        }

        /// <summary>
        /// Stops the periodic task and removes the same two subscriptions made in the constructor.
        /// </summary>
        public void Dispose()
        {
            _periodicTask.Dispose();
            PropertyChangedEventManager.RemoveHandler(_stateMachine, HandleUpdateWebProtectionReferrers, "AdvancedBrowsingProtectionState");
            PropertyChangedEventManager.RemoveHandler(_stateMachine, HandleUpdateWebProtectionReferrers, "AdAndTrackerBlockerState");
        }
    }
}
