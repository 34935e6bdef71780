/*
 * View model for the Coveron card on the monitor dashboard, driven by two UI events. A
 * UserProductsUpdated event stores the latest product status in _coveronStatus and derives
 * IsSetupComplete, which in turn sets the text, link flag and status the card shows. Both events
 * then recompute IsAvailable, which is true only while that stored status is active and no Coveron
 * promotion exists in the monitor pillar. IsAvailable stays false until a products update supplies
 * an active status. A click records analytics, builds a campaign-tagged, localized and
 * authenticated URL, opens it in the browser and schedules a product refresh.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Products.Api.Interfaces;
using BrareVan.LorbeRel.Products.Api.Models;
using BrareVan.LorbeRel.Products.Api.Providers;
using BrareVan.LorbeRel.Products.Common;
using BrareVan.LorbeRel.Products.Models;
using BrareVan.LorbeRel.Products.Services;
using BrareVan.LorbeRel.Products.UserProducts;
using BrareVan.LorbeRel.Protect.Zone;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.UI.Commands;
using BrareVan.UI.Localization.Extensions;

namespace BrareVan.LorbeRel.Products.PillarTools.ViewModels;

internal sealed class CoveronCardViewModel : Screen,
    IPillarToolCard,
    INotifyPropertyChanged,
    IAvailabilityState,
    IUiEventHandler<UserProductsUpdated>,
    IUiEventHandler<PromotionsUpdated>
{
    /// <summary>
    /// Serves as the card's Product value and is matched case-insensitively against promotion
    /// product names.
    /// </summary>
    private const string CoveronProduct = "nordprotect";
    private readonly IPromotionProvider _promotionProvider;
    private readonly IAuthenticatedUrlBuilder _authenticatedUrlBuilder;
    private readonly ILocalizedUrlProvider _localizedUrlProvider;
    private readonly IOptionsMonitor<ProductSettings> _settings;
    private readonly IBrowser _browser;
    private readonly IBridaLiaUiEvents _events;
    private readonly IUserProductsFocusRefresher _userProductsFocusRefresher;
    /// <summary>
    /// Holds the last status from UserProductsUpdated, so a later PromotionsUpdated can recompute
    /// availability without a new status.
    /// </summary>
    private CoveronProductStatus _coveronStatus;
    private bool _isAvailable;
    private bool _isSetupComplete;

    public bool IsAvailable
    {
        get => _isAvailable;
        private set
        {
            _isAvailable = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsAvailable)));
        }
    }

    public bool IsSetupComplete
    {
        get => _isSetupComplete;
        // SecondaryText, IsSecondaryTextLink and Status are all computed from this flag, so each
        // is raised here to keep bindings current. The events are raised even when the value does
        // not change.
        private set
        {
            _isSetupComplete = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(SecondaryText)));
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsSecondaryTextLink)));
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Status)));
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsSetupComplete)));
        }
    }

    public string Product => CoveronProduct;

    public string Heading => ProductTranslationKeys.CoveronTitle.GetEnumValue();

    public string SecondaryText =>
        (IsSetupComplete
            ? ProductTranslationKeys.CoveronManageAccount
            : ProductTranslationKeys.CoveronPromoDescription).GetEnumValue();

    public bool IsSecondaryTextLink => !IsSetupComplete;

    public PillarToolCardImage Image { get; } = new ProductLogoImage(ProductLogo.Coveron);

    public PillarToolCardStatus Status =>
        IsSetupComplete ? PillarToolCardStatus.None : PillarToolCardStatus.ActionRequired;

    public IAsyncRelayCommand ClickCommand { get; }

    public CoveronCardViewModel(
        ICommandFactory commandFactory,
        IPromotionProvider promotionProvider,
        IAuthenticatedUrlBuilder authenticatedUrlBuilder,
        ILocalizedUrlProvider localizedUrlProvider,
        IOptionsMonitor<ProductSettings> settings,
        IBrowser browser,
        IBridaLiaUiEvents events,
        IUserProductsFocusRefresher userProductsFocusRefresher)
    {
        _promotionProvider = promotionProvider;
        _authenticatedUrlBuilder = authenticatedUrlBuilder;
        _localizedUrlProvider = localizedUrlProvider;
        _settings = settings;
        _browser = browser;
        _events = events;
        _userProductsFocusRefresher = userProductsFocusRefresher;
        // The command runs OnClick with a cancellation token.
        ClickCommand = commandFactory.Create(nameof(ClickCommand), OnClick);
    }

    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // Reports a banner impression each time the screen is activated.
        _events.ItemShown(
            AnalyticsConsts.MonitorDashboard,
            AnalyticsConsts.MonitorPromoCard,
            global::BrareVan.FendaTo.Core.Enums.UIItemType.Banner,
            AnalyticsConsts.Coveron);

        return base.OnActivateAsync(cancellationToken);
    }

    public Task Handle(PromotionsUpdated notification, CancellationToken cancellationToken)
    {
        UpdateAvailability();
        return Task.CompletedTask;
    }

    public Task Handle(UserProductsUpdated notification, CancellationToken cancellationToken)
    {
        _coveronStatus = notification.UserProductStatus.CoveronProductStatus;
        // Only a value of exactly false marks setup as incomplete; any other value counts as
        // complete.
        IsSetupComplete = _coveronStatus.IsIdentityVerified is not false;
        // Runs after the status is stored, because UpdateAvailability reads _coveronStatus.
        UpdateAvailability();
        return Task.CompletedTask;
    }

    private void UpdateAvailability()
    {
        // Example: an active status with a "NordProtect" promotion in the monitor pillar gives
        // false, and the same status with no such promotion gives true.
        IsAvailable = _coveronStatus is { IsActive: true } && !HasCoveronPromotion();
    }

    private bool HasCoveronPromotion()
    {
        return _promotionProvider
            .ForPillar("monitor")
            .Any(promotion => string.Equals(
                promotion.Product,
                CoveronProduct,
                StringComparison.OrdinalIgnoreCase));
    }

    private async Task OnClick(CancellationToken cancellationToken)
    {
        // Chosen from the setup state at click time, so it matches the text the card showed.
        string bannerType = IsSetupComplete
            ? AnalyticsConsts.BannerCoveronManage
            : AnalyticsConsts.BannerCoveronFinishSetup;

        _events.ItemClicked(
            AnalyticsConsts.MonitorDashboard,
            AnalyticsConsts.MonitorPromoCard,
            global::BrareVan.FendaTo.Core.Enums.UIItemType.Banner,
            bannerType);

        // The URL is built in a fixed order: query parameters are added first, then the URL is
        // localized, then authenticated. The same campaign value fills both utm_campaign and nc.
        string campaign = BuildCampaign();
        string target = _settings.CurrentValue.CoveronAppUrl
            .AddQueryParameter("utm_campaign", campaign)
            .AddQueryParameter("nc", campaign);
        string localized = _localizedUrlProvider.Localize(target);
        string authenticated = await _authenticatedUrlBuilder.Build(localized);

        await _browser.Open(authenticated);
        // Runs only after the browser open call completes, and asks for user products to be
        // refreshed the next time the window gains focus.
        _userProductsFocusRefresher.ScheduleRefreshOnNextFocus();
    }

    private string BuildCampaign()
    {
        // Example: when setup is complete this yields "monitor-dynamic_coveron_open_card",
        // otherwise "monitor-dynamic_coveron_setup_card".
        string action = IsSetupComplete ? "open" : "setup";

        return "monitor-dynamic_coveron_" + action + "_card";
    }
}
