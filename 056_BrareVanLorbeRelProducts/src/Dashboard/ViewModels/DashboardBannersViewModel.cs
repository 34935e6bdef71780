/*
 * Decides which dashboard banners a user with an active VPN subscription sees: a dedicated IP
 * set-up banner, a dedicated server set-up banner and remote promotions. UpdateVisibility is the
 * central routine. Activation calls it directly. User status changes, dedicated IP update
 * requests, promotion change notices and regained app focus call it through the dispatcher, and
 * only while the screen is active. If the slider feature flag is on, it builds an ordered list of
 * banner item view models. If the flag is off, it shows at most one set-up banner or one promotion
 * through the single-banner properties. Clicks report analytics events, open authenticated URLs in
 * the browser, and use either plain banner ids or 1-based slider positions.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using LorbeRel.Application.ViewModels.Shell.Messages;
using LorbeRel.Core.Messages.Shell;
using System.Threading.Tasks;
using Caliburn.Micro;
using BrareVan.FendaTo.Core.Enums;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Products.Api.Models;
using BrareVan.LorbeRel.Products.Common;
using BrareVan.LorbeRel.Products.Dashboard.ViewModels;
using BrareVan.LorbeRel.Products.Messages;
using BrareVan.LorbeRel.Products.Models;
using BrareVan.LorbeRel.Products.Services;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.DedicatedServers;
using BrareVan.LorbeRel.Security.Contracts.Startup;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.LorbeRel.Shell.Abstractions.Dashboard;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;
using BrareVan.UI.Commands;
using BrareVan.UI.Localization.Extensions;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Vpn.Contracts.Messages.DedicatedIp;
using LorbeRel.Core.Models.Settings;

namespace BrareVan.LorbeRel.Products.Dashboard.ViewModels;

internal class DashboardBannersViewModel
    : Screen,
        IAvailabilityState,
        INotifyPropertyChanged,
        IOnUserStatusChange,
        IUiEventHandler<DedicatedIpUiUpdateRequested>,
        IUiEventHandler<HomeViewPromotionsChanged>,
        IUiEventHandler<ApplicationFocusChangedMessage>
{
    private readonly ICurrentUser _user;
    private readonly IBrowser _browser;
    private readonly IOptionsMonitor<ProductSettings> _remoteSettings;
    private readonly ILogger<DashboardBannersViewModel> _logger;
    private readonly IAuthenticatedUrlBuilder _authenticatedUrlBuilder;
    private readonly ILocalizedUrlProvider _localizedUrlProvider;
    private readonly IBridaLiaUiEvents _events;
    private readonly IDashboardPromotionSelector _promotionSelector;
    private readonly IPromotionFocusRefresher _promotionFocusRefresher;
    private readonly ICommandFactory _commandFactory;
    private readonly IOptionsMonitor<LorbeRelFeatureConfig> _featureConfig;
    private readonly IDispatcher _dispatcher;
    /// <summary>
    /// Holds the single promotion shown when the slider is off; it is null when there is none and
    /// is always null in slider mode.
    /// </summary>
    private PromotionDisplayModel _banner;
    private bool _isAvailable;
    private bool _isSliderEnabled;
    private bool _showDedicatedIpSetUp;
    private bool _showDedicatedServerSetUp;
    /// <summary>
    /// Backs IsBannerOpen.
    /// </summary>
    private bool _isUpsellOpen;

    public PromotionDisplayModel Banner
    {
        get => _banner;
        private set
        {
            _banner = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Banner)));
        }
    }

    public ObservableCollection<DashboardBannerItemViewModel> SliderBanners { get; }

    public IAsyncRelayCommand OpenDedicatedIpDashboardCommand { get; }

    public IAsyncRelayCommand OpenDedicatedServerDashboardCommand { get; }

    public IAsyncRelayCommand OpenUpsellCommand { get; }

    /// <summary>
    /// Public callback that logs each message it receives as a remote image failure warning.
    /// </summary>
    public Action<string> Log { get; }

    public bool IsAvailable
    {
        get => _isAvailable;
        private set
        {
            _isAvailable = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsAvailable)));
        }
    }

    public bool IsSliderEnabled
    {
        get => _isSliderEnabled;
        private set
        {
            _isSliderEnabled = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsSliderEnabled)));
        }
    }

    /// <summary>
    /// Has no backing field, so each setter of its three inputs raises its change notification too.
    /// For example, when a dedicated IP set-up banner is due, this is false even if a promotion is
    /// open.
    /// </summary>
    public bool ShouldShowUpsell => !ShouldShowDedicatedIpSetUp && !ShouldShowDedicatedServerSetUp && IsBannerOpen;

    public bool ShouldShowDedicatedIpSetUp
    {
        get => _showDedicatedIpSetUp;
        private set
        {
            _showDedicatedIpSetUp = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(ShouldShowUpsell)));
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(ShouldShowDedicatedIpSetUp)));
        }
    }

    public bool ShouldShowDedicatedServerSetUp
    {
        get => _showDedicatedServerSetUp;
        private set
        {
            _showDedicatedServerSetUp = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(ShouldShowUpsell)));
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(ShouldShowDedicatedServerSetUp)));
        }
    }

    /// <summary>
    /// Unlike the other flags, this setter is public; it also raises ShouldShowUpsell because that
    /// property is derived from this value.
    /// </summary>
    public bool IsBannerOpen
    {
        get => _isUpsellOpen;
        set
        {
            _isUpsellOpen = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(ShouldShowUpsell)));
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsBannerOpen)));
        }
    }

    public DashboardBannersViewModel(
        ICurrentUser user,
        ICommandFactory commandFactory,
        IOptionsMonitor<ProductSettings> remoteSettings,
        IAuthenticatedUrlBuilder authenticatedUrlBuilder,
        ILocalizedUrlProvider localizedUrlProvider,
        IBrowser browser,
        IBridaLiaUiEvents events,
        IDashboardPromotionSelector promotionSelector,
        IPromotionFocusRefresher promotionFocusRefresher,
        IOptionsMonitor<LorbeRelFeatureConfig> featureConfig,
        IDispatcher dispatcher,
        ILogger<DashboardBannersViewModel> logger
    )
    {
        _user = user;
        _remoteSettings = remoteSettings;
        _authenticatedUrlBuilder = authenticatedUrlBuilder;
        _localizedUrlProvider = localizedUrlProvider;
        _browser = browser;
        _events = events;
        _logger = logger;
        _promotionSelector = promotionSelector;
        _promotionFocusRefresher = promotionFocusRefresher;
        _commandFactory = commandFactory;
        _featureConfig = featureConfig;
        _dispatcher = dispatcher;

        // Each command wraps a private handler and gets its name from the command factory.
        OpenDedicatedIpDashboardCommand = commandFactory.Create(nameof(OpenDedicatedIpDashboardCommand), OpenDedicatedIpDashboard);
        OpenDedicatedServerDashboardCommand = commandFactory.Create(nameof(OpenDedicatedServerDashboardCommand), OpenDedicatedServerDashboard);
        OpenUpsellCommand = commandFactory.Create(nameof(OpenUpsellCommand), OpenUpsell);
        Log = message => _logger.LogWarning("RemoteImage failure: {Details}", message);
        SliderBanners = new ObservableCollection<DashboardBannerItemViewModel>();
    }

    /// <summary>
    /// Runs the update directly on activation, with no IsActive check and no dispatcher hop, unlike
    /// the message handlers below.
    /// </summary>
    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        return UpdateVisibility();
    }

    public Task OnUserStatusChanged(User user, CancellationToken cancellationToken)
    {
        return UpdateVisibilityWhenActive();
    }

    public Task Handle(DedicatedIpUiUpdateRequested notification, CancellationToken cancellationToken)
    {
        return UpdateVisibilityWhenActive();
    }

    /// <summary>
    /// Reports the click with the plain banner id in single-banner mode, or its slider position,
    /// then opens the URL read from the current remote settings.
    /// </summary>
    private async Task OpenDedicatedIpDashboard(CancellationToken cancellationToken)
    {
        _events.ItemClicked(
            AnalyticsConsts.HomeScreen,
            AnalyticsConsts.PromoBanner,
            UIItemType.Button,
            SetUpBannerClickValue(AnalyticsConsts.BannerDipChooseLocation)
        );

        await OpenAuthenticatedUrl(_remoteSettings.CurrentValue.LorbeRelDedicatedIpDasboardUrl);
    }

    private async Task OpenDedicatedServerDashboard(CancellationToken cancellationToken)
    {
        _events.ItemClicked(
            AnalyticsConsts.HomeScreen,
            AnalyticsConsts.PromoBanner,
            UIItemType.Button,
            SetUpBannerClickValue(AnalyticsConsts.BannerDedicatedServerSetupFinish)
        );

        await OpenAuthenticatedUrl(_remoteSettings.CurrentValue.DedicatedServerSetupUrl);
    }

    /// <summary>
    /// Localizes the URL only after the authenticated URL has been built, so localization is
    /// applied to the authenticated result rather than to the raw settings URL.
    /// </summary>
    private async Task OpenAuthenticatedUrl(string url)
    {
        var moosedUrlUser = await _authenticatedUrlBuilder.Build(url);
        var localizedUrl = _localizedUrlProvider.Localize(moosedUrlUser);
        await _browser.Open(localizedUrl);
    }

    /// <summary>
    /// Runs as async void, so any exception would go unobserved by a caller; the catch logs it
    /// instead. The dismissal is reported even when the identifier is null, but the selector is
    /// told to close only when an identifier exists. The visibility is then recomputed so another
    /// promotion can take its place.
    /// </summary>
    public async void OnUpsellBannerClose()
    {
        try
        {
            if (Banner is not null)
            {
                _events.ItemClicked(AnalyticsConsts.PromoBanner, "dismiss", UIItemType.Button, Banner.Identifier);

                if (Banner.Identifier is { } identifier)
                {
                    await _promotionSelector.Close(identifier);
                }

                await UpdateVisibility();
            }
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, "Exception was thrown on dashboard upsell banner close");
        }
    }

    private async Task UpdateVisibility()
    {
        // Without an active subscription, only IsAvailable changes and the method returns; set-up
        // flags, the banner and slider items stay as they were.
        if (!_user.IsVpnSubscriptionActive())
        {
            IsAvailable = false;
            return;
        }

        var hasDedicatedIpService = _user.ServiceIsAvailable(ServiceType.DedicatedIP);
        var hasVirtualLocation = _user.ServiceIsAvailable(ServiceType.DedicatedServer);
        var dedicatedServerSetUpCompleted = IsDedicatedServerSetUp();
        // Dedicated IP set-up counts as done as soon as the user has any dedicated IP server.
        var isDedicatedIpSetUp = _user.DedicatedIpServers.Length > 0;

        // Example: the user has the DedicatedIP service and no dedicated IP servers, so
        // showDedicatedIpSetUp becomes true.
        var showDedicatedIpSetUp = hasDedicatedIpService && !isDedicatedIpSetUp;
        var showDedicatedServerSetUp = hasVirtualLocation && !dedicatedServerSetUpCompleted;

        IsSliderEnabled = _featureConfig.CurrentValue.IsDashboardBannerSliderEnabled;

        // Slider mode clears every single-banner property so that only the slider items can drive
        // what is shown, and availability then depends solely on the item count.
        if (IsSliderEnabled)
        {
            ShouldShowDedicatedIpSetUp = false;
            ShouldShowDedicatedServerSetUp = false;
            Banner = null;
            IsBannerOpen = false;

            await UpdateSliderBanners(showDedicatedIpSetUp, showDedicatedServerSetUp);

            IsAvailable = SliderBanners.Count > 0;
            return;
        }

        SliderBanners.Clear();

        ShouldShowDedicatedIpSetUp = showDedicatedIpSetUp;
        // Only one set-up banner is shown at a time, and dedicated IP wins. If both are due,
        // ShouldShowDedicatedIpSetUp is true and this becomes false.
        ShouldShowDedicatedServerSetUp = showDedicatedServerSetUp && !ShouldShowDedicatedIpSetUp;

        // The promotion is fetched even when a set-up banner is shown; ShouldShowUpsell keeps it
        // hidden in that case.
        await SelectActivePromotion();
        IsBannerOpen = Banner is not null;
        // Example: with nothing to set up and no active promotion, all three terms are false and
        // the banners are unavailable.
        IsAvailable = ShouldShowDedicatedIpSetUp || ShouldShowDedicatedServerSetUp || ShouldShowUpsell;

        // Only the single-banner path reports here; slider items report themselves through their
        // onShown callback.
        ReportShownBanner();
    }

    /// <summary>
    /// Builds the items in fixed order: dedicated IP set-up first, then dedicated server set-up,
    /// then promotions in the order the selector returns them.
    /// </summary>
    private async Task UpdateSliderBanners(bool showDedicatedIpSetUp, bool showDedicatedServerSetUp)
    {
        var items = new List<DashboardBannerItemViewModel>();
        if (showDedicatedIpSetUp)
        {
            items.Add(
                new DedicatedIpSetUpBannerItemViewModel(
                    id: AnalyticsConsts.BannerDipChooseLocation,
                    heading: ProductTranslationKeys.DedicatedIpSetUpBannerHeading.GetEnumValue(),
                    subHeading: ProductTranslationKeys.DedicatedIpSetUpBannerSubHeading.GetEnumValue(),
                    clickCommand: OpenDedicatedIpDashboardCommand,
                    onShown: OnSliderBannerShown
                )
            );
        }

        if (showDedicatedServerSetUp)
        {
            items.Add(
                new DedicatedServerSetUpBannerItemViewModel(
                    id: AnalyticsConsts.BannerDedicatedServerSetupFinish,
                    heading: ProductTranslationKeys.DedicatedServerSetUpBannerHeading.GetEnumValue(),
                    subHeading: ProductTranslationKeys.DedicatedServerSetUpBannerSubHeading.GetEnumValue(),
                    clickCommand: OpenDedicatedServerDashboardCommand,
                    onShown: OnSliderBannerShown
                )
            );
        }

        var promotions = await _promotionSelector.GetActivePromotions();
        for (var i = 0; i < promotions.Count; i++)
        {
            var promotion = PromotionDisplayModel.From(promotions[i]);
            // A promotion without an identifier gets an id from its list index; for example, the
            // third such promotion becomes "promotion-2".
            var id = promotion.Identifier ?? $"promotion-{i}";
            items.Add(
                new PromotionBannerItemViewModel(
                    id: id,
                    promotion: promotion,
                    openCommand: _commandFactory.Create("OpenSliderPromotionCommand", (_) => OpenSliderPromotion(id, promotion)),
                    onShown: OnSliderBannerShown,
                    onClosed: OnSliderBannerClosed
                )
            );
        }

        // If the id sequence matches the current items, the new list is discarded and the existing
        // items stay, so the collection is not reset on every refresh. Changed content under the
        // same ids is therefore not applied.
        if (items.Select(item => item.Id).SequenceEqual(SliderBanners.Select(item => item.Id)))
        {
            return;
        }

        SliderBanners.Clear();
        foreach (var item in items)
        {
            SliderBanners.Add(item);
        }
    }

    /// <summary>
    /// Does nothing, and reports nothing, when the promotion has no dashboard link.
    /// </summary>
    private async Task OpenSliderPromotion(string id, PromotionDisplayModel promotion)
    {
        if (promotion.DashboardCtaLink is not { } cta)
        {
            return;
        }

        // Computes the position before anything awaits, while the item is still in the collection.
        var position = SliderBannerPosition(id);
        var url = await _authenticatedUrlBuilder.Build(cta);
        _events.ItemClicked(AnalyticsConsts.HomeScreen, AnalyticsConsts.PromoBanner, UIItemType.Button, position);
        await _browser.Open(url);
        _promotionFocusRefresher.ScheduleRefreshOnNextFocus();
    }

    /// <summary>
    /// Async void, so failures are caught and logged here rather than reaching a caller.
    /// </summary>
    private async void OnSliderBannerClosed(DashboardBannerItemViewModel item)
    {
        try
        {
            // The position must be read before the item is removed; afterwards the lookup would
            // yield index -1, giving "0:id".
            var position = SliderBannerPosition(item.Id);
            SliderBanners.Remove(item);

            // Only promotion items report the close, notify the selector and trigger a recompute;
            // closed set-up items are just removed from the collection.
            if (item is PromotionBannerItemViewModel { Promotion: { } promotion })
            {
                _events.ItemClicked(AnalyticsConsts.HomeScreen, AnalyticsConsts.PromoBannerClose, UIItemType.Button, position);
                if (promotion.Identifier is { } identifier)
                {
                    await _promotionSelector.Close(identifier);
                }

                await UpdateVisibility();
            }
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, "Exception was thrown on dashboard slider banner close");
        }
    }

    /// <summary>
    /// Set-up banner clicks send the plain id when the slider is off, and the slider position when
    /// it is on.
    /// </summary>
    private string SetUpBannerClickValue(string id)
    {
        if (!IsSliderEnabled)
        {
            return id;
        }

        return SliderBannerPosition(id);
    }

    /// <summary>
    /// Uses a 1-based index plus the id. For example, the second item "x" becomes "2:x", and an id
    /// not in the collection becomes "0:x".
    /// </summary>
    private string SliderBannerPosition(string id)
    {
        return $"{SliderBanners.ToList().FindIndex(i => i.Id == id) + 1}:{id}";
    }

    /// <summary>
    /// Ignores callbacks from items that are no longer in the collection, such as items from a
    /// rebuilt list that was discarded or a removed item.
    /// </summary>
    private void OnSliderBannerShown(DashboardBannerItemViewModel item)
    {
        if (SliderBanners.Contains(item))
        {
            _events.ItemShown(AnalyticsConsts.HomeScreen, AnalyticsConsts.PromoBanner, UIItemType.Banner, SliderBannerPosition(item.Id));
        }
    }

    /// <summary>
    /// Checks the cases in the same priority as the display logic: dedicated IP set-up, then
    /// dedicated server set-up, then the promotion. A promotion with a null identifier is not
    /// reported.
    /// </summary>
    private void ReportShownBanner()
    {
        var shownId = this switch
        {
            { ShouldShowDedicatedIpSetUp: true } => AnalyticsConsts.BannerDipChooseLocation,
            { ShouldShowDedicatedServerSetUp: true } => AnalyticsConsts.BannerDedicatedServerSetupFinish,
            { ShouldShowUpsell: true } => Banner?.Identifier,
            _ => null,
        };

        if (shownId is null)
        {
            return;
        }

        _events.ItemShown(AnalyticsConsts.HomeScreen, AnalyticsConsts.PromoBanner, UIItemType.Banner, shownId);
    }

    /// <summary>
    /// Unlike the slider path, this asks the selector for a single active promotion.
    /// </summary>
    private async Task SelectActivePromotion()
    {
        var promotion = await _promotionSelector.GetActivePromotion();
        Banner = promotion is not null ? PromotionDisplayModel.From(promotion) : null;
    }

    /// <summary>
    /// Without an open banner or a link, the method returns before reporting any click.
    /// </summary>
    private async Task OpenUpsell(CancellationToken cancellationToken)
    {
        if (Banner?.DashboardCtaLink is not { } cta)
        {
            return;
        }

        var url = await _authenticatedUrlBuilder.Build(cta);
        _events.ItemClicked(AnalyticsConsts.HomeScreen, AnalyticsConsts.PromoBanner, UIItemType.Button, Banner.Identifier);
        await _browser.Open(url);

        // Runs only after the browser call completes, so a failed open skips the scheduled
        // refresh.
        _promotionFocusRefresher.ScheduleRefreshOnNextFocus();
    }

    /// <summary>
    /// With no servers, set-up is treated as incomplete, so a user with the DedicatedServer service
    /// but no servers sees the set-up banner.
    /// </summary>
    private bool IsDedicatedServerSetUp()
    {
        if (_user.DedicatedServers.Length is 0)
            return false;

        // Every server must be past New and Provisioning. For example, one Ready and one
        // Provisioning server give false.
        return _user
            .DedicatedServers.Select(d => d.Status is not (ServerStatus.New or ServerStatus.Provisioning))
            .ToList()
            .All(x => x);
    }

    public Task Handle(HomeViewPromotionsChanged notification, CancellationToken cancellationToken)
    {
        return UpdateVisibilityWhenActive();
    }

    public Task Handle(ApplicationFocusChangedMessage notification, CancellationToken cancellationToken)
    {
        // Losing focus is ignored; only regaining focus triggers an update.
        if (!notification.IsFocused)
        {
            return Task.CompletedTask;
        }

        return UpdateVisibilityWhenActive();
    }

    /// <summary>
    /// Skips updates while the screen is inactive, since activation recomputes anyway, and marshals
    /// the work through the dispatcher because the bound properties and collection change inside
    /// UpdateVisibility.
    /// </summary>
    private Task UpdateVisibilityWhenActive()
    {
        if (!IsActive)
        {
            return Task.CompletedTask;
        }

        return _dispatcher.InvokeAsync(UpdateVisibility);
    }
}
