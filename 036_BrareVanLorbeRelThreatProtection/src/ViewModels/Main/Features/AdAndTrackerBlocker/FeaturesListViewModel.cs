/*
 * Drives the ad-and-tracker-blocker feature list by turning user commands into state changes on
 * the shared state machine. Each toggle reads one feature's current state and resolves it into a
 * turn-on or turn-off action. It then records a slider-click analytics event and awaits the state
 * machine's change for that feature. The analytics call runs before the await, so the event is
 * recorded even when the state change later throws. Resume skips both the resolver and analytics.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Analytics;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Actions;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Actions.AdAndTrackerBlocker;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Strategy;
using BrareVan.UI.Commands;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Features.AdAndTrackerBlocker;

public class FeaturesListViewModel
{
    private readonly IThreatProtectionAnalytics _analytics;

    public IThreatProtectionStateMachine StateMachine { get; }

    public IAsyncRelayCommand ResumeFeatureCommand { get; private init; }

    public IAsyncRelayCommand ToggleFeatureCommand { get; private init; }

    public IAsyncRelayCommand ToggleAdBlockerCommand { get; private init; }

    public IAsyncRelayCommand ToggleTrackerBlockerCommand { get; private init; }

    public IAsyncRelayCommand ToggleUrlCleanerCommand { get; private init; }

    public bool IsExpanded { get; set; }

    /// <summary>
    /// The command factory builds each command once here. Each one is registered under a name equal
    /// to its property name and bound to one private handler.
    /// </summary>
    public FeaturesListViewModel(
        IThreatProtectionStateMachine stateMachine,
        ICommandFactory commandFactory,
        IThreatProtectionAnalytics analytics)
    {
        _analytics = analytics;
        StateMachine = stateMachine;

        ResumeFeatureCommand =
            commandFactory.Create("ResumeFeatureCommand", ResumeFeature);
        ToggleFeatureCommand =
            commandFactory.Create("ToggleFeatureCommand", ToggleFeature);
        ToggleAdBlockerCommand =
            commandFactory.Create("ToggleAdBlockerCommand", ToggleAdBlocker);
        ToggleTrackerBlockerCommand =
            commandFactory.Create("ToggleTrackerBlockerCommand", ToggleTrackerBlocker);
        ToggleUrlCleanerCommand =
            commandFactory.Create("ToggleUrlCleanerCommand", ToggleUrlCleaner);
    }

    /// <summary>
    /// Only flips the flag: true becomes false, false becomes true.
    /// </summary>
    public void ToggleExpand() => IsExpanded = !IsExpanded;

    private async Task ToggleFeature(CancellationToken token)
    {
        // The resolver decides the direction from the combined feature's current state. Only
        // ExecuteAction.Turn_On yields the "_on" event name, and any other resolved action is
        // reported as "_off".
        var executeMode = FeatureToggleActionResolver.Resolve(StateMachine.AdAndTrackerBlockerState);
        var analyticAction = executeMode == ExecuteAction.Turn_On
            ? "ad_and_tracker_blocker_on"
            : "ad_and_tracker_blocker_off";

        SendAnalytics(analyticAction);

        // Every toggle passes true here and the feature-list trigger as the source, while
        // ResumeFeature passes false.
        await StateMachine.ExecuteStateChange(
            new AdAndTrackerBlockerAction(),
            executeMode,
            true,
            ThreatProtectionFeatureTrigger.AdAndTrackerBlockerFeaturesList);
    }

    private async Task ToggleAdBlocker(CancellationToken token)
    {
        // This follows the same resolve, report and execute order as ToggleFeature, but reads and
        // changes only the ad blocker's state.
        var executeMode = FeatureToggleActionResolver.Resolve(StateMachine.AdBlockerState);
        var analyticAction = executeMode == ExecuteAction.Turn_On
            ? "ad_blocker_on"
            : "ad_blocker_off";

        SendAnalytics(analyticAction);

        await StateMachine.ExecuteStateChange(new AdBlockerAction(), executeMode, true, ThreatProtectionFeatureTrigger.AdAndTrackerBlockerFeaturesList);
    }

    private async Task ToggleTrackerBlocker(CancellationToken token)
    {
        // Only the tracker blocker's state is read, so toggling it does not consult the combined
        // feature state.
        var executeMode = FeatureToggleActionResolver.Resolve(StateMachine.TrackerBlockerState);
        var analyticAction = executeMode == ExecuteAction.Turn_On
            ? "tracker_blocker_on"
            : "tracker_blocker_off";

        SendAnalytics(analyticAction);

        await StateMachine.ExecuteStateChange(new TrackerBlockerAction(), executeMode, true, ThreatProtectionFeatureTrigger.AdAndTrackerBlockerFeaturesList);
    }

    private async Task ToggleUrlCleaner(CancellationToken token)
    {
        // If the URL cleaner's state resolves to Turn_On, "url_cleaner_on" is sent; otherwise
        // "url_cleaner_off" is sent.
        var executeMode = FeatureToggleActionResolver.Resolve(StateMachine.UrlCleanerState);
        var analyticAction = executeMode == ExecuteAction.Turn_On
            ? "url_cleaner_on"
            : "url_cleaner_off";

        SendAnalytics(analyticAction);

        await StateMachine.ExecuteStateChange(new UrlCleanerAction(), executeMode, true, ThreatProtectionFeatureTrigger.AdAndTrackerBlockerFeaturesList);
    }

    private async Task ResumeFeature(CancellationToken token)
    {
        // Resume always targets the combined feature with ExecuteAction.Resume and ignores the
        // current state. It sends no analytics event.
        await StateMachine.ExecuteStateChange(
            new AdAndTrackerBlockerAction(),
            ExecuteAction.Resume,
            false,
            ThreatProtectionFeatureTrigger.AdAndTrackerBlockerFeaturesList);
    }
    
    /// <summary>
    /// Every event shares the same index name, so only the item name tells features and directions
    /// apart.
    /// </summary>
    private void SendAnalytics(string itemName)
        => _analytics.SliderClicked("ad_and_tracker_blocker_index", itemName);
}
