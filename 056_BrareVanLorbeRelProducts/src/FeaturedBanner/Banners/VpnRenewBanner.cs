/*
 * Supplies the content and button command for the VPN renewal banner, which carries a warning
 * badge and no hyperlink. Its button reads an upsell URL from remote settings, passes it through
 * authentication and localization, records a click event and opens the result in the browser.
 */
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Options;
using RalsaFen.Controls.Controls.Icons;
using BrareVan.FendaTo.Core.Enums;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Products.Common;
using BrareVan.LorbeRel.Products.Models;
using BrareVan.LorbeRel.Products.Services;
using BrareVan.LorbeRel.Shell.Abstractions;
using LorbeRel.Resources.Properties;
using System.Threading.Tasks;


namespace BrareVan.LorbeRel.Products.FeaturedBanner.Banners;

internal class VpnRenewBanner : IFeaturedProductBanner
{
    private readonly IOptionsMonitor<ProductSettings> _remoteSettings;
    private readonly IAuthenticatedUrlBuilder _authenticatedUrlBuilder;
    private readonly ILocalizedUrlProvider _localizedUrlProvider;
    private readonly IBrowser _browser;
    private readonly IBridaLiaUiEvents _events;

    public VpnRenewBanner(
        IOptionsMonitor<ProductSettings> remoteSettings,
        IAuthenticatedUrlBuilder authenticatedUrlBuilder,
        ILocalizedUrlProvider localizedUrlProvider,
        IBrowser browser,
        IBridaLiaUiEvents events)
    {
        _remoteSettings = remoteSettings;
        _authenticatedUrlBuilder = authenticatedUrlBuilder;
        _localizedUrlProvider = localizedUrlProvider;
        _browser = browser;
        _events = events;

        // Only the button gets a command, so this banner offers a single action.
        ButtonCommand = new AsyncRelayCommand(ButtonAction);
    }

    public IconTypes BadgeIconType => IconTypes.warning;


    public string BadgeText => Translations.MarketingProductHubVpnRenewBannerBadgeText;

    public string ButtonAutomationId => "VpnRenewBannerCTA";

    public string ButtonText => Translations.MarketingProductHubVpnRenewBannerCTA;

    public AsyncRelayCommand ButtonCommand { get; }


    public string SubtitleText =>
        Translations.MarketingProductHubVpnRenewBannerSubtitle;

    public string TitleText => Translations.MarketingProductHubVpnRenewBannerTitle;

    public string Name => "vpn_renew";

    public string HyperlinkText => string.Empty;

    /// <summary>
    /// The hyperlink members return empty text and a null command, the same as NullBanner's
    /// hyperlink members.
    /// </summary>
    public AsyncRelayCommand HyperlinkCommand => null;

    public string HyperlinkAutomationId => string.Empty;

    private async Task ButtonAction()
    {
        // build fully qualified url
        var productWebUrl = _remoteSettings.CurrentValue.ProductHubLorbeRelUpsellUrl;
        // Uses ProductHubLorbeRelUpsellUrl, read on each click. It is authenticated first, and the
        // result is then localized.
        var authenticatedUrl = await _authenticatedUrlBuilder.Build(productWebUrl);

        var localizedUrl = _localizedUrlProvider.Localize(authenticatedUrl);

        // The click is reported under the promo banner category with a literal item name rather
        // than an AnalyticsConsts value. It is sent only after the URL is ready, so a failed build
        // sends no event.
        _events.ItemClicked(
            AnalyticsConsts.ProductHub,
            AnalyticsConsts.PromoBanner,
            UIItemType.Button,
            "renew_subscription_banner");

        // browser
        await _browser.Open(localizedUrl);
    }
}
