/*
 * Runs the Meldetra popup's four commands: the main upsell button, the privacy policy link, the
 * terms of service link and close. The upsell button reads its URL from remote settings at click
 * time, then authenticates and localizes it, logs the click, opens the browser and closes the
 * popup. The two legal links open fixed addresses directly, with no authentication or
 * localization. The close command only records analytics and does not close the screen itself.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Options;
using RalsaFen.Controls.Extensions;
using BrareVan.FendaTo.Core.Enums;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Products.Common;
using BrareVan.LorbeRel.Products.Models;
using BrareVan.LorbeRel.Products.Services;
using BrareVan.LorbeRel.Shell.Abstractions;
using static BrareVan.UI.Localization.Extensions.TranslationExtensions;

namespace BrareVan.LorbeRel.Products.ProductHub.ViewModels;

/// <summary>
/// This popup advertises the Meldetra offer, records an impression on each activation and closes
/// itself after the upsell link opens.
/// </summary>
internal class MeldetraPopupViewModel : Screen
{
    private readonly IBrowser _browser;
    private readonly IOptionsMonitor<ProductSettings> _remoteSettings;
    private readonly IAuthenticatedUrlBuilder _authenticatedUrlBuilder;
    private readonly ILocalizedUrlProvider _localizedUrlProvider;
    private readonly IBridaLiaUiEvents _events;

    /// <summary>
    /// These constants go straight to the browser and skip both the authentication and localization
    /// steps that the upsell link uses.
    /// </summary>
    private const string MeldetraTermsOfServiceUrl = "https://privacy-service.example/terms-of-service";
    private const string MeldetraPrivacyPolicyUrl = "https://privacy-service.example/privacy-policy";

    public IAsyncRelayCommand ButtonCommand { get; }
    public IAsyncRelayCommand OpenPrivacyPolicy { get; }
    public IAsyncRelayCommand OpenTermsOfService { get; }
    public IRelayCommand CloseEventCommand { get; }

    public MeldetraPopupViewModel(
        IBrowser browser,
        IOptionsMonitor<ProductSettings> remoteSettings,
        IAuthenticatedUrlBuilder authenticatedUrlBuilder,
        ILocalizedUrlProvider localizedUrlProvider,
        IBridaLiaUiEvents events)
    {
        _browser = browser;
        _remoteSettings = remoteSettings;
        _authenticatedUrlBuilder = authenticatedUrlBuilder;
        _localizedUrlProvider = localizedUrlProvider;
        _events = events;
        ButtonCommand = new AsyncRelayCommand(OpenMeldetraWeb);
        OpenPrivacyPolicy = new AsyncRelayCommand(OpenPrivacyPolicyUrl);
        OpenTermsOfService = new AsyncRelayCommand(OpenTermsOfServiceUrl);
        CloseEventCommand = new RelayCommand(OnClose);
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // The base activation runs first, and only then is the banner impression recorded.
        await base.OnActivateAsync(cancellationToken);
        _events.ItemShown(AnalyticsConsts.ProductHub, AnalyticsConsts.LearnMoreBanner, UIItemType.Banner, AnalyticsConsts.MeldetraBanner);
    }

    private async Task OpenMeldetraWeb()
    {
        // CurrentValue is read on each click, so a changed remote setting takes effect without
        // recreating the popup.
        var url = _remoteSettings.CurrentValue.ProductHubGetMeldetraUpsellUrl;
        var authUrl = await _authenticatedUrlBuilder.Build(url);
        var localizedUrl = _localizedUrlProvider.Localize(authUrl);

        _events.ItemClicked(AnalyticsConsts.LearnMoreBanner, AnalyticsConsts.PromoBanner, UIItemType.Button, AnalyticsConsts.MeldetraBanner);

        await _browser.Open(localizedUrl);
        // The popup closes only after the browser call completes. If opening throws, TryCloseAsync
        // is never reached and the popup stays open.
        await TryCloseAsync();
    }

    private Task OpenPrivacyPolicyUrl() => _browser.Open(MeldetraPrivacyPolicyUrl);
    private Task OpenTermsOfServiceUrl() => _browser.Open(MeldetraTermsOfServiceUrl);
    /// <summary>
    /// This records the close click only. The actual closing is left to whoever binds the command.
    /// </summary>
    private void OnClose() => _events.ItemClicked(AnalyticsConsts.LearnMoreBanner, "close", UIItemType.Button, string.Empty);
}
