/*
 * Holds the one current DarkWebMonitorState and refreshes it from the API adapter, replacing it
 * under an async lock and publishing events when it changes. TryRefreshState does nothing while
 * the stored state has not expired. When the feature is unavailable it stores a disabled state
 * without calling the API, and otherwise it fetches a fresh summary. Each update stamps
 * LastValidatedUtc with the current time, even when nothing else changed. Events are published
 * after the lock is released.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Common.Concurrency;
using BrareVan.LorbeRel.DarkWebMonitor.Extensions;
using BrareVan.LorbeRel.DarkWebMonitor.Interfaces;
using BrareVan.LorbeRel.DarkWebMonitor.Models;
using BrareVan.LorbeRel.DarkWebMonitor.Models.Notifications;
using LorbeRel.Core.Models.Notifications.Popups;

namespace BrareVan.LorbeRel.DarkWebMonitor.Services
{
    internal class DarkWebMonitorManager : IDarkWebMonitorManager
    {
        /// <summary>
        /// Serializes the compare-and-replace of CurrentState in TryUpdateState, but event
        /// publishing runs outside it.
        /// </summary>
        private readonly AsyncLock _asyncLock;
        private readonly IDarkWebMonitorApiAdapter _apiAdapter;
        private readonly IEventFacade _eventFacade;
        private readonly IDarkWebMonitorAccessStatus _featureAccessStatus;

        public DarkWebMonitorManager(IDarkWebMonitorApiAdapter apiAdapter,
                                     IEventFacade eventFacade,
                                     IDarkWebMonitorAccessStatus featureAccessStatus)
        {
            _asyncLock = new AsyncLock();
            _apiAdapter = apiAdapter;
            _eventFacade = eventFacade;
            _featureAccessStatus = featureAccessStatus;

            CurrentState = DarkWebMonitorState.Empty;
        }

        /// <summary>
        /// Apart from the constructor, only TryUpdateState replaces this value.
        /// </summary>
        public DarkWebMonitorState CurrentState { get; private set; }

        public async Task<bool> TryRefreshState()
        {
            // Returns false, meaning no change, while the cached state is still fresh. The
            // freshness rule lives in IsExpired.
            if (!CurrentState.IsExpired(DateTimeOffset.UtcNow))
            {
                return false;
            }

            if (!_featureAccessStatus.IsFeatureAvailable)
            {
                // No summary is fetched here. The candidate is disabled with no summary, so losing
                // availability still produces an update and events if the old state differed.
                var candidate = new DarkWebMonitorState(false, null);

                return await TryUpdateState(candidate);
            }

            return await TryForceRefreshState();
        }

        /// <summary>
        /// Skips the expiry check and always calls the API. It returns true only if the stored
        /// state actually changed.
        /// </summary>
        public async Task<bool> TryForceRefreshState()
        {
            var newSummary = await _apiAdapter.FetchSubscriptionSummary();
            var newEffectiveIsEnabled = EffectiveIsEnabled(newSummary);
            var newState = new DarkWebMonitorState(newEffectiveIsEnabled, newSummary);

            return await TryUpdateState(newState);
        }

        public async Task<bool> TryEnableFeature()
        {
            // Only forwards to the adapter and does not touch CurrentState, so a refresh is needed
            // afterwards to reflect the result.
            return await _apiAdapter.TryEnableSubscriptions();
        }

        public async Task Reset()
        {
            // Goes through TryUpdateState, so resetting from a non-empty state publishes
            // DarkWebMonitorStateUpdated, and also a resubscription event if the enabled flag
            // differed.
            await TryUpdateState(DarkWebMonitorState.Empty);
        }

        private bool EffectiveIsEnabled(DarkWebMonitorSummary? newSummary)
        {
            // If the feature is not available, return false
            if (!_featureAccessStatus.IsFeatureAvailable)
            {
                return false;
            }

            // A null summary is checked as Empty so the monitoring checks can still run, while the
            // stored state keeps the null summary.
            var summary = newSummary ?? DarkWebMonitorSummary.Empty;

            // Either dark web monitoring (judged with the user's pro status) or bank account
            // monitoring being on makes the feature effectively enabled.
            return summary.IsDarkWebMonitoringOn(_featureAccessStatus.IsProEnabledForUser)
                   || summary.IsBankAccountMonitoringOn();
        }

        private async Task<bool> TryUpdateState(DarkWebMonitorState candidate)
        {
            DarkWebMonitorState oldState;
            using (await _asyncLock.LockAsync(CancellationToken.None))
            {
                oldState = CurrentState;

                // The candidate is compared with the stored timestamp, so the timestamp does not
                // make otherwise equal states differ.
                if (oldState == candidate with { LastValidatedUtc = oldState.LastValidatedUtc })
                {
                    // Equal state: only the timestamp is refreshed, which extends freshness, and
                    // no events are published.
                    CurrentState = oldState with { LastValidatedUtc = DateTimeOffset.UtcNow };

                    return false;
                }

                CurrentState = candidate with { LastValidatedUtc = DateTimeOffset.UtcNow };
            }

            // The published state is the candidate as passed in, not CurrentState with its new
            // LastValidatedUtc. Handlers run without the lock held.
            await PublishEvents(oldState, candidate);

            return true;
        }

        private async Task PublishEvents(DarkWebMonitorState oldState, DarkWebMonitorState newState)
        {
            await _eventFacade.PublishAsync(new DarkWebMonitorStateUpdated(newState));

            // Resubscription is requested only when the enabled flag changes, for example from
            // null to true or from true to false.
            if (oldState.EffectiveIsEnabled != newState.EffectiveIsEnabled)
            {
                await _eventFacade.PublishAsync(new NotificationCenterResubscribed());
            }
        }
    }
}
