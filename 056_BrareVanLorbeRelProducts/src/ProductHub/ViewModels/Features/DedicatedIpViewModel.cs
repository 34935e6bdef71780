/*
 * Drives the dedicated IP card: availability comes from the current user's services, and the
 * subtitle switches between a setup text and a manage text by the user's dedicated IP server
 * count. Both values are recomputed on activation and on each user change. A click resolves a
 * culture-specific dashboard URL from remote configuration using the app's localization culture,
 * adds an authentication token, reports an analytics item and opens the result in the browser. The
 * card never sets IsOn, and its state is hidden.
 */
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Infrastructure.Settings.Options.Localized;
using BrareVan.FendaTo.Core.Enums;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Products.Common;
using BrareVan.LorbeRel.Products.Models;
using BrareVan.LorbeRel.Products.Services;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts;
using BrareVan.LorbeRel.Security.Contracts.Startup;
using BrareVan.LorbeRel.Shell.Abstractions;
using LorbeRel.Core.Models.Settings;

namespace BrareVan.LorbeRel.Products.ProductHub.ViewModels.Features;
internal class DedicatedIpViewModel : Feature, IOnUserChange
{
    private readonly ICurrentUser _user;
    private readonly IOptionsMonitor<RemoteConfigDto> _remoteConfig;
    private readonly IAuthenticatedUrlBuilder _authenticatedUrlBuilder;
    private readonly IOptionsMonitor<AppSettings> _appSettings;
    private readonly IBrowser _browser;
    private readonly ILogger<DedicatedIpViewModel> _logger;
    private readonly IBridaLiaUiEvents _events;

    /// <summary>
    /// True exactly when the user has zero dedicated IP servers; in that case the card shows the
    /// setup text and clicks report finish_setup, while one or more servers gives the manage text
    /// and manage_feature.
    /// </summary>
    private bool IsServerAssigned => _user.DedicatedIpServers.Length is 0;

    public DedicatedIpViewModel(
        ICurrentUser user,
        IOptionsMonitor<RemoteConfigDto> remoteConfig,
        IAuthenticatedUrlBuilder authenticatedUrlBuilder,
        IBrowser browser,
        ILogger<DedicatedIpViewModel> logger,
        IOptionsMonitor<AppSettings> appSettings,
        IBridaLiaUiEvents events)
    {
        _user = user;
        _remoteConfig = remoteConfig;
        _authenticatedUrlBuilder = authenticatedUrlBuilder;
        _browser = browser;
        _logger = logger;
        _appSettings = appSettings;
        _events = events;

        // Position 3 places this card after the dark web monitor (1) and DNS filtering (2) cards
        // and before Meshnet (4).
        Position = 3;
        IsInternal = true;
        IsStateVisible = false;
        Title = ProductTranslationKeys.DedicatedIpCardTitle;
        IconType = FeatureIconType.DedicatedIP24;

        OnClickCommand = new AsyncRelayCommand(OnClick);
    }

    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        SetValues();
        return Task.CompletedTask;
    }

    public Task OnUserChanged(User user, CancellationToken cancellationToken)
    {
        SetValues();
        return Task.CompletedTask;
    }

    private void SetValues()
    {
        // Recomputed each time rather than cached, so a user change that adds or drops the service
        // updates the card.
        IsAvailable = _user.ServiceIsAvailable(ServiceType.DedicatedIP);

        Subtitle = IsServerAssigned ?
            ProductTranslationKeys.DedicatedIpSetupText :
            ProductTranslationKeys.DedicatedIpManageText;
    }

    private async Task OnClick()
    {
        var culture = _appSettings.CurrentValue.LocalizationCulture;
        // The remote value is a localized JSON string; GetValue picks the entry for the culture
        // named in the app settings, read fresh on each click.
        var url = new LocalizedJsonString(_remoteConfig.CurrentValue.LorbeRelDedicatedIpDashboardUrl)
            .GetValue(System.Globalization.CultureInfo.GetCultureInfo(culture));

        // With no URL for the culture, the click only logs a warning: no analytics item is sent
        // and no browser opens.
        if (url is null)
        {
            _logger.LogWarning("URL for dedicated IP dashboard was null");
            return;
        }

        var urlWithToken = await _authenticatedUrlBuilder.Build(url);

        // The event is reported only after the token URL is built, so an exception from Build
        // skips the analytics item.
        var uiEventItemValue = IsServerAssigned ? "finish_setup" : "manage_feature";
        _events.ItemClicked(AnalyticsConsts.ProductHub, "dip", UIItemType.Button, uiEventItemValue);

        await _browser.Open(urlWithToken);
    }
}
