/*
 * Backs the ad-and-tracker blocker feature switches. Each toggle command reads one feature's
 * current state from the shared state machine and resolves whether the toggle means start or stop.
 * It then sends a toggle analytics event named after that choice and asks the state machine to
 * apply the change as a user action. A separate resume command resumes the combined feature
 * without this toggle flow, and ToggleExpand flips a plain IsExpanded flag.
 */
using BrareVan.UI.Commands;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Commands;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Actions;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Actions.AdAndTrackerBlocker;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Strategy;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Models.Notifications;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Features.AdAndTrackerBlocker
{
    public class FeaturesListViewModel
    {
        private readonly IEventFacade _eventFacade;

        public IThreatProtectionStateMachine StateMachine { get; }
        /// <summary>
        /// IsExpanded raises no change notification in this class, so a binding only sees the
        /// flipped value when it reads the property again.
        /// </summary>
        public bool IsExpanded { get; set; }

        public FeaturesListViewModel(
            IThreatProtectionStateMachine stateMachine,
            ICommandFactory commandFactory,
            IEventFacade eventFacade)
        {
            _eventFacade = eventFacade;

            StateMachine = stateMachine;
            // Each command is created once with a name and the async handler it runs. The handlers
            // receive a cancellation token but do not use it.
            ResumeFeatureCommand = commandFactory.Create("ResumeFeatureCommand", ResumeFeature);
            ToggleFeatureCommand = commandFactory.Create("ToggleFeatureCommand", ToggleFeature);
            ToggleAdBlockerCommand = commandFactory.Create("ToggleAdBlockerCommand", ToggleAdBlocker);
            ToggleTrackerBlockerCommand = commandFactory.Create("ToggleTrackerBlockerCommand", ToggleTrackerBlocker);
            ToggleUrlCleanerCommand = commandFactory.Create("ToggleUrlCleanerCommand", ToggleUrlCleaner);
        }

        public IAsyncRelayCommand ResumeFeatureCommand { get; private init; }
        public IAsyncRelayCommand ToggleFeatureCommand { get; private init; }
        public IAsyncRelayCommand ToggleAdBlockerCommand { get; private init; }
        public IAsyncRelayCommand ToggleTrackerBlockerCommand { get; private init; }
        public IAsyncRelayCommand ToggleUrlCleanerCommand { get; private init; }

        public void ToggleExpand()
        {
            IsExpanded = !IsExpanded;
        }

        private async Task ToggleFeature(CancellationToken token)
        {
            // The resolver maps the current state to an ExecuteAction. For example, when it yields
            // Start the event is ad_and_tracker_blocker_on, and any other result gives
            // ad_and_tracker_blocker_off.
            var action = FeatureToggleActionResolver.Resolve(StateMachine.AdAndTrackerBlockerState);
            var itemName = action == ExecuteAction.Start ? "ad_and_tracker_blocker_on" : "ad_and_tracker_blocker_off";
            // Analytics are sent before the state change is awaited, so the event is recorded even
            // if the change does not complete.
            SendAnalytics(itemName);

            // Awaiting the state change keeps the async command running until the state machine
            // has finished.
            await StateMachine.ExecuteStateChange(
                new AdAndTrackerBlockerAction(),
                action,
                true,
                ThreatProtectionFeatureTrigger.UserAction);
        }

        private async Task ToggleAdBlocker(CancellationToken token)
        {
            // Same pattern as ToggleFeature, but for the ad blocker alone, with ad_blocker_on or
            // ad_blocker_off as the event name.
            var action = FeatureToggleActionResolver.Resolve(StateMachine.AdBlockerState);
            var itemName = action == ExecuteAction.Start ? "ad_blocker_on" : "ad_blocker_off";
            SendAnalytics(itemName);

            await StateMachine.ExecuteStateChange(
                new AdBlockerAction(),
                action,
                true,
                ThreatProtectionFeatureTrigger.UserAction);
        }

        private async Task ToggleTrackerBlocker(CancellationToken token)
        {
            // Same pattern for the tracker blocker, with tracker_blocker_on or tracker_blocker_off
            // as the event name.
            var action = FeatureToggleActionResolver.Resolve(StateMachine.TrackerBlockerState);
            var itemName = action == ExecuteAction.Start ? "tracker_blocker_on" : "tracker_blocker_off";
            SendAnalytics(itemName);

            await StateMachine.ExecuteStateChange(
                new TrackerBlockerAction(),
                action,
                true,
                ThreatProtectionFeatureTrigger.UserAction);
        }

        private async Task ToggleUrlCleaner(CancellationToken token)
        {
            // Same pattern for the URL cleaner, with url_cleaner_on or url_cleaner_off as the
            // event name.
            var action = FeatureToggleActionResolver.Resolve(StateMachine.UrlCleanerState);
            var itemName = action == ExecuteAction.Start ? "url_cleaner_on" : "url_cleaner_off";
            SendAnalytics(itemName);

            await StateMachine.ExecuteStateChange(
                new UrlCleanerAction(),
                action,
                true,
                ThreatProtectionFeatureTrigger.UserAction);
        }

        private async Task ResumeFeature(CancellationToken token)
        {
            // Resume skips the resolver and analytics, and passes false where every toggle passes
            // true.
            await StateMachine.ExecuteStateChange(
                new AdAndTrackerBlockerAction(),
                ExecuteAction.Resume,
                false,
                ThreatProtectionFeatureTrigger.UserAction);
        }

        private void SendAnalytics(string itemName)
        {
            // Every toggle event shares the Toggle item type and the ad_and_tracker_blocker_index
            // screen name.
            _eventFacade.PublishAndForget(new AnalyticsEvent(
                UIAnalyticItemType.Toggle,
                itemName,
                "ad_and_tracker_blocker_index"));
        }
    }
}
