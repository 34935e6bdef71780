/*
 * Supplies the texts, badge, automation ids and two commands for the Meldetra promotional banner.
 * Display strings come from the Translations resources on each property read, while the commands
 * are created once in the constructor and bound to two private actions. The button action turns a
 * remotely configured URL into an authenticated, localized one, records a click event and opens
 * it. The hyperlink action records a separate click event and shows a modal popup.
 */
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Options;
using RalsaFen.Controls.Controls.Icons;
using BrareVan.FendaTo.Core.Enums;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;
using BrareVan.LorbeRel.Products.Common;
using BrareVan.LorbeRel.Products.Models;
using BrareVan.LorbeRel.Products.ProductHub.ViewModels;
using BrareVan.LorbeRel.Products.Services;
using BrareVan.LorbeRel.Shell.Abstractions;
using LorbeRel.Resources.Properties;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Products.FeaturedBanner.Banners;

/// <summary>
/// The button opens an authenticated, localized upsell page in the browser. The hyperlink opens the
/// Meldetra info popup as a modal dialog.
/// </summary>
internal class MeldetraBanner : IFeaturedProductBanner
{
    private readonly IDialogService _dialogService;
    private readonly IBrowser _browser;
    private readonly MeldetraPopupViewModel _meldetraPopupViewModel;
    private readonly IOptionsMonitor<ProductSettings> _remoteSettings;
    private readonly IAuthenticatedUrlBuilder _authenticatedUrlBuilder;
    private readonly ILocalizedUrlProvider _localizedUrlProvider;

    private readonly IBridaLiaUiEvents _events;
    public MeldetraBanner(
        IDialogService dialogService,
        MeldetraPopupViewModel meldetraPopupViewModel,
        IOptionsMonitor<ProductSettings> remoteSettings,
        IAuthenticatedUrlBuilder authenticatedUrlBuilder,
        ILocalizedUrlProvider localizedUrlProvider,
        IBrowser browser,
        IBridaLiaUiEvents events)
    {
        _dialogService = dialogService;
        _meldetraPopupViewModel = meldetraPopupViewModel;
        _remoteSettings = remoteSettings;
        _authenticatedUrlBuilder = authenticatedUrlBuilder;
        _localizedUrlProvider = localizedUrlProvider;
        _browser = browser;
        _events = events;

        // Both commands are built here, so each command property returns the same instance for the
        // life of the banner.
        ButtonCommand = new AsyncRelayCommand(ButtonAction);
        HyperlinkCommand = new AsyncRelayCommand(HyperlinkAction);
    }

    public IconTypes BadgeIconType => IconTypes.star;

    public string BadgeText => Translations.MarketingProductHubMeldetraBannerBadgeText;

    public string ButtonAutomationId => "MeldetraBannerCTA";

    public string ButtonText => Translations.MarketingProductHubMeldetraBannerCTA;

    public AsyncRelayCommand ButtonCommand { get; }

    public string SubtitleText => Translations.MarketingProductHubMeldetraBannerSubtitle;

    public string TitleText => Translations.MarketingProductHubMeldetraBannerTitle;

    public string Name => "meldetra";

    public string HyperlinkText => Translations.MarketingProductHubMeldetraBannerHyperlinkText;

    public AsyncRelayCommand HyperlinkCommand { get; }

    public string HyperlinkAutomationId => "MeldetraHyperlink";

    private async Task ButtonAction()
    {
        // build fully qualified url
        var productWebUrl = _remoteSettings.CurrentValue.ProductHubGetMeldetraUpsellUrl;
        // The URL is read from CurrentValue on each click, so a changed remote setting applies to
        // the next click without recreating the banner. Authentication comes before localization,
        // so localization works on the already authenticated URL.
        var authenticatedUrl = await _authenticatedUrlBuilder.Build(productWebUrl);

        // localize
        var localizedUrl = _localizedUrlProvider.Localize(authenticatedUrl);

        // The click is recorded only after the URL has been built. A failure in building or
        // localizing therefore ends the action before any event is sent or the browser is opened.
        _events.ItemClicked(
            AnalyticsConsts.ProductHub,
            AnalyticsConsts.PromoBanner,
            UIItemType.Button,
            AnalyticsConsts.MeldetraBanner);

        // browsers
        await _browser.Open(localizedUrl);
    }

    private Task HyperlinkAction()
    {
        _events.ItemClicked(
            AnalyticsConsts.ProductHub,
            AnalyticsConsts.LearnMoreBanner,
            UIItemType.Button,
            AnalyticsConsts.MeldetraBanner);

        // The same injected popup view model is shown on every click, and the command's task is
        // the one ShowModal returns.
        return _dialogService.ShowModal(_meldetraPopupViewModel);
    }
}
