/*
 * A Caliburn.Micro screen for one side-panel tab. It hosts three child view models and exposes the
 * tab's icon, tooltip and availability. The constructor sets the inactive icon from the cached
 * settings flag. A NewPromotionAppeared event switches that icon to the notification variant, and
 * a later tab click switches it back and stores false in settings. Availability follows the remote
 * ProductHubV2Enabled setting at initialization and again on each availability change. Activation
 * sends analytics and starts the user-status and promotion refreshes without waiting for them.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Products.Api.Interfaces;
using BrareVan.LorbeRel.Products.Common;
using BrareVan.LorbeRel.Products.Messages;
using BrareVan.LorbeRel.Products.Models;
using BrareVan.LorbeRel.Products.Settings;
using BrareVan.LorbeRel.Products.UserProducts;
using BrareVan.LorbeRel.Shell.Abstractions.Main;
using IconState = BrareVan.LorbeRel.Shell.Abstractions.Main.IconState;
using BrareVan.UI.Aurora.Controls.Controls.Icons;
using BrareVan.UI.Localization.Extensions;
using CancellationToken = System.Threading.CancellationToken;
using Task = System.Threading.Tasks.Task;

namespace BrareVan.LorbeRel.Products.ProductHub.ViewModels;

internal class ProductHubViewModel
    : Screen, IIconState, ITooltip, IAvailabilityState, IAvailabilityChangeAware, ITabClickAware, IEventHandler<NewPromotionAppeared>
{
    /// <summary>
    /// Read through CurrentValue at each use, so a changed remote setting is picked up the next
    /// time availability is evaluated.
    /// </summary>
    private readonly IOptionsMonitor<ProductSettings> _remoteSettings;
    private readonly IUserProductStatusChecker _userProductStatusChecker;
    private readonly IPromotionProvider _promotionProvider;
    private readonly IAppDealsSettingsStore _appSettings;
    private readonly ILogger<ProductHubViewModel> _logger;
    private readonly IBridaLiaUiEvents _events;
    private SecuritySuiteViewModel _securitySuiteViewModel;
    private PromotionBannerViewModel _promotionBannerViewModel;
    private DynamicPromotionsViewModel _dynamicPromotionsViewModel;

    public ProductHubViewModel(
        IOptionsMonitor<ProductSettings> remoteSettings,
        IPromotionProvider promotionProvider,
        IUserProductStatusChecker userProductStatusChecker,
        IAppDealsSettingsStore appSettings,
        ILogger<ProductHubViewModel> logger,
        IBridaLiaUiEvents events,
        SecuritySuiteViewModel securitySuiteViewModel,
        PromotionBannerViewModel promotionBannerViewModel,
        DynamicPromotionsViewModel dynamicPromotionsViewModel)
    {
        _remoteSettings = remoteSettings;
        _promotionProvider = promotionProvider;
        _userProductStatusChecker = userProductStatusChecker;
        _appSettings = appSettings;
        _logger = logger;
        _events = events;
        SecuritySuiteViewModel = securitySuiteViewModel;
        PromotionBannerViewModel = promotionBannerViewModel;
        DynamicPromotionsViewModel = dynamicPromotionsViewModel;
        // Must run after _appSettings is assigned, because SetInitialIconType reads
        // _appSettings.Cached.
        SetInitialIconType();
    }

    public SecuritySuiteViewModel SecuritySuiteViewModel
    {
        get => _securitySuiteViewModel;
        set
        {
            _securitySuiteViewModel = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(SecuritySuiteViewModel)));
        }
    }
    public PromotionBannerViewModel PromotionBannerViewModel
    {
        get => _promotionBannerViewModel;
        set
        {
            _promotionBannerViewModel = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(PromotionBannerViewModel)));
        }
    }
    public DynamicPromotionsViewModel DynamicPromotionsViewModel
    {
        get => _dynamicPromotionsViewModel;
        set
        {
            _dynamicPromotionsViewModel = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(DynamicPromotionsViewModel)));
        }
    }
    /// <summary>
    /// OnTabClicked, ShowRedBubbleState and SetInitialIconType change this object's Inactive member
    /// in place. The private Icon setter is never called in the shown code, so those changes raise
    /// no Icon change notification from this class.
    /// </summary>
    private IconState.Icon _icon = new()
    {
        Active = BrareVan.UI.Aurora.Controls.Controls.Icons.IconTypes.NavigationProductHubFilledMd,
        Inactive = BrareVan.UI.Aurora.Controls.Controls.Icons.IconTypes.NavigationProductHubMd
    };
    public IconState.Icon Icon
    {
        get => _icon;
        private set
        {
            _icon = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Icon)));
        }
    }
    private bool _isAvailable;
    public bool IsAvailable
    {
        get => _isAvailable;
        private set
        {
            _isAvailable = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsAvailable)));
        }
    }
    public string TooltipText => ProductTranslationKeys.MarketingProductHubToolTip.GetEnumValue();
    public async Task OnTabClicked(CancellationToken ct)
    {
        // Acts only while the notification variant is showing. Clicking a tab without the dot
        // leaves the icon alone and writes nothing to settings.
        if (Equals(Icon.Inactive, BrareVan.UI.Aurora.Controls.Controls.Icons.IconTypes.NavigationProductHubNotificationMd))
        {
            Icon.Inactive = BrareVan.UI.Aurora.Controls.Controls.Icons.IconTypes.NavigationProductHubMd;
            // Persisting false means the next construction's SetInitialIconType starts with the
            // plain icon instead of the dot.
            await _appSettings.SetShouldShowDealsRedDot(false);
        }
    }
    public Task OnAvailabilityChange(CancellationToken ct)
    {
        IsAvailable = _remoteSettings.CurrentValue.ProductHubV2Enabled;
        return Task.CompletedTask;
    }
    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        _events.ItemClicked("sidepanel", AnalyticsConsts.ProductHub, FendaTo.Core.Enums.UIItemType.tabletmenu_tab, string.Empty);
        // Both refreshes are started and handed to SafeIgnore with the logger instead of being
        // awaited, so activation does not wait for them to finish.
        _userProductStatusChecker.UpdateUserProductStatus(cancellationToken).SafeIgnore(_logger);
        _promotionProvider.Refresh(cancellationToken).SafeIgnore(_logger);
        _events.ItemShown(AnalyticsConsts.ProductHub, AnalyticsConsts.ProductHub, FendaTo.Core.Enums.UIItemType.tabletmenu_tab, string.Empty);
        // The base activation runs last, after the analytics calls and the refresh starts.
        await base.OnActivateAsync(cancellationToken);
    }
    protected override Task OnInitializeAsync(CancellationToken cancellationToken)
    {
        // ConductWith ties each child's activation and deactivation to this screen's lifecycle.
        SecuritySuiteViewModel.ConductWith(this);
        PromotionBannerViewModel.ConductWith(this);
        DynamicPromotionsViewModel.ConductWith(this);
        IsAvailable = _remoteSettings.CurrentValue.ProductHubV2Enabled;
        return base.OnInitializeAsync(cancellationToken);
    }
    /// <summary>
    /// Changes only the in-memory icon and does not touch the stored flag. If the tab is never
    /// clicked, the dot does not survive a new construction unless the flag was already set in
    /// settings.
    /// </summary>
    public void ShowRedBubbleState()
    {
        Icon.Inactive = BrareVan.UI.Aurora.Controls.Controls.Icons.IconTypes.NavigationProductHubNotificationMd;
    }
    private void SetInitialIconType()
    {
        // Reads the cached value synchronously, because the constructor cannot await a settings
        // load.
        var shouldShowBubble = _appSettings.Cached.ShouldShowDealsRedDot;
        Icon.Inactive = shouldShowBubble ? BrareVan.UI.Aurora.Controls.Controls.Icons.IconTypes.NavigationProductHubNotificationMd : BrareVan.UI.Aurora.Controls.Controls.Icons.IconTypes.NavigationProductHubMd;
    }
    /// <summary>
    /// Called for each NewPromotionAppeared event. The dot is only shown here; OnTabClicked is what
    /// clears it.
    /// </summary>
    public Task Handle(NewPromotionAppeared notification, System.Threading.CancellationToken cancellationToken)
    {
        ShowRedBubbleState();
        return Task.CompletedTask;
    }
}
