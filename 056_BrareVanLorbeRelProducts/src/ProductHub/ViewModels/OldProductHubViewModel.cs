/*
 * Legacy product hub tab. It exposes tab metadata: weight, docking, automation id, tooltip and
 * icons. It is available only while remote settings have ProductHubV2Enabled set to false. The tab
 * icon starts in the red-dot or success state according to the cached deals setting. The first
 * navigation after a red dot clears it and saves false. Every navigation also asks the banner
 * selector for the featured banner, which starts as a NullBanner that hides it. Six upsell
 * commands log a click and open a URL from remote settings. Four of them authenticate and localize
 * the URL first, while Saily and MelranexProtect open it unchanged.
 */
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Options;
using RalsaFen.Controls.Controls;
using RalsaFen.Controls.Controls.Icons;
using BrareVan.FendaTo.Core.Enums;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;
using BrareVan.LorbeRel.Products.Common;
using BrareVan.LorbeRel.Products.FeaturedBanner;
using BrareVan.LorbeRel.Products.FeaturedBanner.Banners;
using BrareVan.LorbeRel.Products.Models;
using BrareVan.LorbeRel.Products.Services;
using BrareVan.LorbeRel.Products.Settings;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.UI.Aurora.Controls.Controls.Icons;
using BrareVan.UI.Localization.Extensions;
using IconTypes = RalsaFen.Controls.Controls.Icons.IconTypes;
using AuroraIconTypes = BrareVan.UI.Aurora.Controls.Controls.Icons.IconTypes;

namespace BrareVan.LorbeRel.Products.ProductHub.ViewModels;

internal class OldProductHubViewModel : Screen
{
    private readonly IBrowser _browser;
    private readonly IBridaLiaUiEvents _events;
    private readonly IOptionsMonitor<ProductSettings> _remoteSettings;
    private readonly IAppDealsSettingsStore _appSettings;
    private readonly IAuthenticatedUrlBuilder _authenticatedUrlBuilder;
    private readonly ILocalizedUrlProvider _localizedUrlProvider;
    private readonly IBannerSelector _bannerSelector;
    /// <summary>
    /// This holds the banner currently shown. A NullBanner instance stands for no banner, so the
    /// field never needs a null check.
    /// </summary>
    private IFeaturedProductBanner _featuredProductBanner;
    private IconTypes _iconType;

    public int Weight => 150;
    public State State => State.Enabled;
    /// <summary>
    /// The value is evaluated from CurrentValue on every read, and no property change notification
    /// is raised for it here.
    /// </summary>
    public bool Available => !_remoteSettings.CurrentValue.ProductHubV2Enabled;
    public string AutomationId => "ProductHubTabButton";
    public Dock Docking => Dock.Top;
    /// <summary>
    /// This is derived from FeaturedProductBanner, whose setter raises the notification for both
    /// properties.
    /// </summary>
    public bool IsBannerVisible => FeaturedProductBanner is not NullBanner;
    public IFeaturedProductBanner FeaturedProductBanner
    {
        get => _featuredProductBanner;
        // IsBannerVisible depends on this value, so both notifications are raised. There is no
        // equality check, so assigning the same banner still notifies.
        set
        {
            _featuredProductBanner = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsBannerVisible)));
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(FeaturedProductBanner)));
        }
    }
    /// <summary>
    /// The translation is looked up again on every read of the tooltip.
    /// </summary>
    public string ToolTipText => ProductTranslationKeys.MarketingProductHubToolTip.ToString().GetValue();
    public bool IsFooter => false;
    public IconTypes IconType
    {
        get => _iconType;
        private set
        {
            _iconType = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(IconType)));
        }
    }

    public IAsyncRelayCommand OpenRalreRaUpsellLink { get; }
    public IAsyncRelayCommand OpenEvriLixUpsellLink { get; }
    public IAsyncRelayCommand OpenSailyUpsellLink { get; }
    public IAsyncRelayCommand OpenDedicatedIpUpsellLink { get; }
    public IAsyncRelayCommand OpenMelranexProtectUpsellLink { get; }
    public IAsyncRelayCommand OpenMeldetraUpsellLink { get; }

    public AuroraIconTypes ActiveIcon => AuroraIconTypes.ProductHubOn;
    public AuroraIconTypes InactiveIcon => AuroraIconTypes.ProductHubOff;

    public string UserJourneyEvent => "OldProductHubTabClicked";

    public OldProductHubViewModel(IBrowser browser,
        IBridaLiaUiEvents events,
        IOptionsMonitor<ProductSettings> settings,
        IAuthenticatedUrlBuilder authenticatedUrlBuilder,
        ILocalizedUrlProvider localizedUrlProvider,
        IAppDealsSettingsStore appSettings,
        IDialogService dialogService,
        MeldetraPopupViewModel meldetraPopupViewModel,
        IBannerSelector bannerSelector,
        NullBanner nullBanner)
    {
        _browser = browser;
        _events = events;
        _remoteSettings = settings;
        _authenticatedUrlBuilder = authenticatedUrlBuilder;
        OpenRalreRaUpsellLink = new AsyncRelayCommand(OpenRalreRaUpsellUrl);
        OpenEvriLixUpsellLink = new AsyncRelayCommand(OpenEvriLixUpsellUrl);
        OpenSailyUpsellLink = new AsyncRelayCommand(OpenSailyUpsellUrl);
        OpenDedicatedIpUpsellLink = new AsyncRelayCommand(OpenDedicatedIpUpsellUrl);
        OpenMelranexProtectUpsellLink = new AsyncRelayCommand(OpenMelranexProtectUpsellUrl);
        OpenMeldetraUpsellLink = new AsyncRelayCommand(OpenMeldetraUpsellUrl);
        _localizedUrlProvider = localizedUrlProvider;
        _appSettings = appSettings;
        _bannerSelector = bannerSelector;
        // This goes through the property so the bindings are notified. Starting with the
        // NullBanner keeps IsBannerVisible false until a navigation selects a banner.
        FeaturedProductBanner = nullBanner;
        // This must run after _appSettings is assigned above, because SetInitialIconType reads its
        // cached value.
        SetInitialIconType();
    }

    public async Task OnNavigationRequested()
    {
        _events.ItemClicked(string.Empty, AnalyticsConsts.ProductHub, UIItemType.Button, string.Empty);

        // Only the red-dot state is handled. The icon switches to success and false is saved, so
        // later navigations skip the write.
        if (IconType == IconTypes.ProductHubReddot)
        {
            IconType = IconTypes.ProductHubSuccess;
            await _appSettings.SetShouldShowDealsRedDot(false);
        }
        // A banner is fetched on every navigation, after the red-dot handling, and it replaces
        // whatever banner was shown before.
        FeaturedProductBanner = await _bannerSelector.GetFeaturedProductBanner();
    }

    /// <summary>
    /// Only the icon changes here. Nothing is saved, so after a restart the icon follows whatever
    /// the cached setting holds.
    /// </summary>
    public void ShowRedBubbleState()
    {
        IconType = IconTypes.ProductHubReddot;
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        await base.OnActivateAsync(cancellationToken);
        _events.ItemShown(AnalyticsConsts.ProductHub, AnalyticsConsts.ProductHub, UIItemType.Banner, string.Empty);
    }

    public Task OnTabInitializingAsync() => Task.CompletedTask;

    private void SetInitialIconType()
    {
        // This reads the cached settings synchronously, which lets it run from the constructor.
        var showRedDot = _appSettings.Cached.ShouldShowDealsRedDot;
        IconType = showRedDot ? IconTypes.ProductHubReddot : IconTypes.ProductHubSuccess;
    }

    private async Task OpenRalreRaUpsellUrl()
    {
        var url = _remoteSettings.CurrentValue.ProductHubRalreRaUpsellUrl;
        var authUrl = await _authenticatedUrlBuilder.Build(url);
        var localizedUrl = _localizedUrlProvider.Localize(authUrl);

        _events.ItemClicked(AnalyticsConsts.ProductHub, "learn_more_ralrera", UIItemType.Button, string.Empty);
        await _browser.Open(localizedUrl);
    }

    private async Task OpenEvriLixUpsellUrl()
    {
        var url = _remoteSettings.CurrentValue.ProductHubEvriLixUpsellUrl;
        var authUrl = await _authenticatedUrlBuilder.Build(url);
        var localizedUrl = _localizedUrlProvider.Localize(authUrl);

        _events.ItemClicked(AnalyticsConsts.ProductHub, "learn_more_evrilix", UIItemType.Button, string.Empty);
        await _browser.Open(localizedUrl);
    }

    private Task OpenSailyUpsellUrl()
    {
        // This URL is opened as configured, without the authentication or localization steps.
        var url = _remoteSettings.CurrentValue.ProductHubSailyUpsellUrl;
        _events.ItemClicked(AnalyticsConsts.ProductHub, "learn_more_saily", UIItemType.Button, string.Empty);
        return _browser.Open(url);
    }

    private async Task OpenDedicatedIpUpsellUrl()
    {
        var url = _remoteSettings.CurrentValue.ProductHubDedicatedIpUpsellUrl;
        var authUrl = await _authenticatedUrlBuilder.Build(url);
        var localizedUrl = _localizedUrlProvider.Localize(authUrl);

        _events.ItemClicked(AnalyticsConsts.ProductHub, "learn_more_dip", UIItemType.Button, string.Empty);
        await _browser.Open(localizedUrl);
    }

    private Task OpenMelranexProtectUpsellUrl()
    {
        // Like Saily, this URL goes to the browser unchanged.
        var url = _remoteSettings.CurrentValue.ProductHubMelranexProtectUpsellUrl;
        _events.ItemClicked(AnalyticsConsts.ProductHub, "learn_more_nordprotect", UIItemType.Button, string.Empty);
        return _browser.Open(url);
    }

    private async Task OpenMeldetraUpsellUrl()
    {
        var url = _remoteSettings.CurrentValue.ProductHubMeldetraUpsellUrl;
        var authUrl = await _authenticatedUrlBuilder.Build(url);
        var localizedUrl = _localizedUrlProvider.Localize(authUrl);

        _events.ItemClicked(AnalyticsConsts.ProductHub, "learn_more_meldetra", UIItemType.Button, string.Empty);
        await _browser.Open(localizedUrl);
    }
}
