/*
 * Drives a dashboard card for the free tier of threat protection. On activation it queries whether
 * cyber-security DNS filtering is on and exposes the answer as DnsState for binding. The
 * constructor builds two async commands through the command factory. Each command records an
 * analytics click and then either moves to the threat protection tab or opens a remotely
 * configured learn-more link. The remote config is read through an options monitor when the link
 * is clicked, so a later config change is picked up without rebuilding the view model.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Options;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.Infrastructure.Settings.Options.Localized;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models.CyberSec;
using BrareVan.LorbeRel.ThreatProtection.UI.Analytics;
using BrareVan.LorbeRel.ThreatProtection.UI.Extensions;
using BrareVan.LorbeRel.ThreatProtection.UI.Settings;
using BrareVan.UI.Commands;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Dashboard;

public class ThreatProtectionFreeViewModel : Screen
{
    private readonly INavigator _navigationService;
    private readonly IQuery _querySource;
    private readonly IBrowser _browser;
    private readonly IOptionsMonitor<RemoteConfig> _remoteConfig;
    private readonly IThreatProtectionAnalytics _analytics;
    private ThreatProtectionFeatureState _dnsState;
    public IAsyncRelayCommand NavigateToDnsFilteringCommand { get; }
    public IAsyncRelayCommand NavigateToLearnMorePageCommand { get; }

    public ThreatProtectionFeatureState DnsState
    {
        get => _dnsState;
        set
        {
            // Returning early on an equal value keeps the view from getting a change notification
            // when the state did not actually change.
            if (_dnsState == value)
            {
                return;
            }
            _dnsState = value;
            NotifyOfPropertyChange(nameof(DnsState));
        }
    }

    public ThreatProtectionFreeViewModel(
        INavigator navigationService,
        ICommandFactory commandFactory,
        IQuery querySource,
        IBrowser browser,
        IOptionsMonitor<RemoteConfig> remoteConfig,
        IThreatProtectionAnalytics analytics)
    {
        _navigationService = navigationService;
        _querySource = querySource;
        _browser = browser;
        _remoteConfig = remoteConfig;
        _analytics = analytics;
        NavigateToDnsFilteringCommand = commandFactory.Create(nameof(NavigateToDnsFilteringCommand), NavigateToDnsFiltering);
        NavigateToLearnMorePageCommand = commandFactory.Create(nameof(NavigateToLearnMorePageCommand), NavigateToLearnMorePage);
    }

    protected override async Task OnActivateAsync(CancellationToken ct)
    {
        // The activation token is passed through so the query can be cancelled if the screen is
        // deactivated before it answers.
        var dnsFilteringState = await _querySource.Query<GetCyberSecState, bool>(new GetCyberSecState(), default(QueryOptions), ct);
        // The boolean answer maps true to Enabled and false to Disabled, so after a successful
        // activation DnsState is never left at any other value.
        DnsState = dnsFilteringState ? ThreatProtectionFeatureState.Enabled : ThreatProtectionFeatureState.Disabled;
    }

    private Task NavigateToDnsFiltering(CancellationToken ct)
    {
        _analytics.ButtonClicked(
            "dashboard_screen",
            "dns_filtering");

        // The navigation task is not awaited, so the command finishes at once with a completed
        // task instead of waiting for the tab switch.
        _navigationService.NavigateToThreatProtectionTab().SafeIgnore();
        return Task.CompletedTask;
    }

    private async Task NavigateToLearnMorePage(CancellationToken arg)
    {
        _analytics.HyperlinkClicked(
            "dashboard_screen",
            "tp_learn_more");

        var url = _remoteConfig.CurrentValue.OverviewLearnMoreUrl.GetCurrent();
        // The click is recorded before this check, so an empty or missing URL still counts in
        // analytics but opens nothing.
        if (string.IsNullOrEmpty(url))
        {
            return;
        }
        // Nothing runs after the browser call, so the continuation has no need to return to the UI
        // thread.
        await _browser.Open(url).ConfigureAwait(false);
    }
}
