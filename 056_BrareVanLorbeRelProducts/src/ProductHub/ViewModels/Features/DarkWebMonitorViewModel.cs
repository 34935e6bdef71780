/*
 * Drives the product hub card for the dark web monitor by copying the manager's cached state into
 * IsAvailable, IsOn, LeaksFound and Subtitle. SetValues runs in the constructor, after each
 * activation once a refresh has been attempted, and on every DarkWebMonitorStateUpdated event, so
 * the card follows state changes without polling. A click either navigates to the in-app turn-on
 * page or opens a web page built in a fixed order: configured base URL, then authentication token,
 * then language. Each click branch also reports an analytics item named after that branch.
 */
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.FendaTo.Core.Enums;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Navigation;
using BrareVan.LorbeRel.Products.Common;
using BrareVan.LorbeRel.Products.Models;
using BrareVan.LorbeRel.Products.Services;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.LorbeRel.DarkWebMonitor.Interfaces;
using LorbeRel.Core.Models.Notifications.UcpDarkWebMonitor;

namespace BrareVan.LorbeRel.Products.ProductHub.ViewModels.Features;

internal class DarkWebMonitorViewModel : Feature, IEventHandler<DarkWebMonitorStateUpdated>
{
    /// <summary>
    /// Set only by SetValues; the click handler reads it only when IsOn is true.
    /// </summary>
    public bool LeaksFound { get; private set; }

    private readonly IBrowser _browser;
    /// <summary>
    /// A monitor rather than a snapshot, so CurrentValue read at click time picks up configuration
    /// changes made after construction.
    /// </summary>
    private readonly IOptionsMonitor<DarkWebMonitorProductSettings> _remoteSettings;
    private readonly IAuthenticatedUrlBuilder _authenticatedUrlBuilder;
    private readonly ILocalizedUrlProvider _localizedUrlProvider;
    private readonly INavigationService _navigationService;
    private readonly IDarkWebMonitorManager _darkWebMonitorManager;
    private readonly IBridaLiaUiEvents _events;

    public DarkWebMonitorViewModel(
        IBrowser browser,
        IOptionsMonitor<DarkWebMonitorProductSettings> remoteSettings,
        IAuthenticatedUrlBuilder authenticatedUrlBuilder,
        ILocalizedUrlProvider localizedUrlProvider,
        INavigationService navigationService,
        IDarkWebMonitorManager darkWebMonitorManager,
        IBridaLiaUiEvents events)
    {
        _events = events;
        _browser = browser;
        _remoteSettings = remoteSettings;
        _authenticatedUrlBuilder = authenticatedUrlBuilder;
        _localizedUrlProvider = localizedUrlProvider;
        _navigationService = navigationService;
        _darkWebMonitorManager = darkWebMonitorManager;

        IsInternal = true;
        Position = 1;
        IsStateVisible = true;
        Title = ProductTranslationKeys.DarkWebMonitorTitle;
        IconType = FeatureIconType.DarkWebMonitor24;

        OnClickCommand = new AsyncRelayCommand(OnClick);

        // Gives the card values before the first activation; if the manager has no state yet,
        // every null-conditional chain below yields false.
        SetValues();
    }

    private async Task OnClick()
    {
        // The off check comes first, so the leaks and no-leaks pages are only opened while
        // monitoring is enabled.
        if (!IsOn)
        {
            _events.ItemClicked(
                AnalyticsConsts.ProductHub,
                "dwm",
                UIItemType.Button,
                "turn_on");

            await _navigationService.NavigateTo(NavigationUri.FromPartialUri("darkWebMonitor"));
            return;
        }

        if (LeaksFound)
        {
            _events.ItemClicked(
                AnalyticsConsts.ProductHub,
                "dwm",
                UIItemType.Button,
                "leaks_found");

            await OpenLeaksUrl();
        }
        else
        {
            _events.ItemClicked(
                AnalyticsConsts.ProductHub,
                "dwm",
                UIItemType.Button,
                "no_leaks");

            await OpenDashboardUrl();
        }
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // Whether the refresh succeeded is not checked; SetValues reads whatever CurrentState
        // holds afterwards.
        await _darkWebMonitorManager.TryRefreshState();
        SetValues();
    }

    private void SetValues()
    {
        IsAvailable = _darkWebMonitorManager.CurrentState?.Summary is not null;
        IsOn = _darkWebMonitorManager.CurrentState?.EffectiveIsEnabled == true;
        // A null state or summary lifts the comparison to false; with TotalUnresolvedBreaches 0
        // this is false, with 3 it is true.
        LeaksFound = _darkWebMonitorManager.CurrentState?.Summary?.TotalUnresolvedBreaches > 0;

        // Off shows the turn-on prompt regardless of leaks; on shows the leaks or no-leaks text.
        Subtitle = IsOn ? (LeaksFound
                ? ProductTranslationKeys.DarkWebMonitorLeaksFound
                : ProductTranslationKeys.DarkWebMonitorNoLeaksFound)
            : ProductTranslationKeys.DarkWebMonitorTurnOnCta;
    }

    private async Task OpenLeaksUrl()
    {
        var url = _remoteSettings.CurrentValue.LeaksUrl;
        // The token is added before localization, so the language parameter ends up after the
        // token.
        var urlWithToken = await _authenticatedUrlBuilder.Build(url);
        var urlWithLanguage = _localizedUrlProvider.Localize(urlWithToken);

        await _browser.Open(urlWithLanguage);
    }

    private async Task OpenDashboardUrl()
    {
        var url = _remoteSettings.CurrentValue.DashboardUrl;
        var urlWithToken = await _authenticatedUrlBuilder.Build(url);
        var urlWithLanguage = _localizedUrlProvider.Localize(urlWithToken);

        await _browser.Open(urlWithLanguage);
    }

    /// <inheritdoc/>
    public Task Handle(DarkWebMonitorStateUpdated notification, CancellationToken cancellationToken)
    {
        // Re-reads the manager's state rather than the notification's contents, so this handler
        // and activation produce identical values.
        SetValues();
        return Task.CompletedTask;
    }
}
