/*
 * Drives the "meldetra" product card on the monitor tools screen. UserProductsUpdated stores the
 * product status and its set-up flag. PromotionsUpdated checks availability again against whatever
 * status was last stored, so the card is unavailable before the first product update. The card's
 * text, link style and status follow the set-up flag, while availability follows the active flag
 * and promotions instead. A click records analytics and opens a campaign-tagged, localized,
 * authenticated app URL.
 */
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using Caliburn.Micro;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Products.Api;
using BrareVan.LorbeRel.Products.Api.Providers;
using BrareVan.LorbeRel.Products.Api.Interfaces;
using BrareVan.LorbeRel.Products.Common;
using BrareVan.LorbeRel.Products.Models;
using BrareVan.LorbeRel.Products.Services;
using BrareVan.LorbeRel.Products.UserProducts;
using BrareVan.LorbeRel.Protect.Zone;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.UI.Commands;
using BrareVan.UI.Localization.Extensions;

namespace BrareVan.LorbeRel.Products.PillarTools.ViewModels;

internal sealed class MeldetraCardViewModel
    : Screen,
        IPillarToolCard,
        IAvailabilityState,
        IUiEventHandler<UserProductsUpdated>,
        IUiEventHandler<PromotionsUpdated>
{
    /// <summary>
    /// Only UpdateAvailability assigns this, and each assignment notifies bindings.
    /// </summary>
    public bool IsAvailable
    {
        get => _isAvailable;
        private set
        {
            _isAvailable = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsAvailable)));
        }
    }

    private const string MeldetraProduct = "meldetra";

    private readonly IPromotionProvider _promotionProvider;
    private readonly IAuthenticatedUrlBuilder _authenticatedUrlBuilder;
    private readonly ILocalizedUrlProvider _localizedUrlProvider;
    private readonly IOptionsMonitor<ProductSettings> _settings;
    private readonly IBrowser _browser;
    private readonly IBridaLiaUiEvents _events;
    private readonly IUserProductsFocusRefresher _userProductsFocusRefresher;

    /// <summary>
    /// Null until the first UserProductsUpdated, which keeps the card unavailable.
    /// </summary>
    private MeldetraProductStatus? _meldetraStatus;
    private bool _isAvailable;
    private bool _isSetUp;

    public MeldetraCardViewModel(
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
        ClickCommand = commandFactory.Create(nameof(ClickCommand), OnClick);
    }

    /// <summary>
    /// Notifies the three properties derived from this flag along with the flag itself, so the view
    /// refreshes text, link style and status together.
    /// </summary>
    public bool IsSetUp
    {
        get => _isSetUp;
        private set
        {
            _isSetUp = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(SecondaryText)));
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsSecondaryTextLink)));
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Status)));
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsSetUp)));
        }
    }

    public string Product => MeldetraProduct;

    public string Heading => ProductTranslationKeys.MeldetraTitle.GetEnumValue();

    public string SecondaryText =>
        (IsSetUp ? ProductTranslationKeys.MeldetraCardTextOpenApp : ProductTranslationKeys.MeldetraCardTextSetUp)
            .GetEnumValue();

    public bool IsSecondaryTextLink => !IsSetUp;

    /// <summary>
    /// A card that is not set up shows action required; once set up, it shows no status.
    /// </summary>
    public PillarToolCardStatus Status => IsSetUp ? PillarToolCardStatus.None : PillarToolCardStatus.ActionRequired;

    public PillarToolCardImage Image { get; } = new ProductLogoImage(ProductLogo.Meldetra);

    public IAsyncRelayCommand ClickCommand { get; }

    /// <summary>
    /// Form and item references are fixed to the monitor dashboard and monitor promo card, so every
    /// shown and clicked event from this card carries the same pair.
    /// </summary>
    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        _events.ItemShown(
            AnalyticsConsts.MonitorDashboard,
            AnalyticsConsts.MonitorPromoCard,
            FendaTo.Core.Enums.UIItemType.Button,
            AnalyticsConsts.Meldetra);

        return base.OnActivateAsync(cancellationToken);
    }

    /// <summary>
    /// Only availability depends on promotions, so this recomputes it from the stored status.
    /// </summary>
    public Task Handle(PromotionsUpdated notification, CancellationToken cancellationToken)
    {
        UpdateAvailability();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Replaces the stored status, then updates the set-up flag and availability from it.
    /// </summary>
    public Task Handle(UserProductsUpdated notification, CancellationToken cancellationToken)
    {
        _meldetraStatus = notification.UserProductStatus.MeldetraProductStatus;
        IsSetUp = _meldetraStatus.IsSetUp;
        UpdateAvailability();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Being set up does not count here: the card is available when the status is active and no
    /// matching promotion exists in the monitor pillar. For example, active but not set up with no
    /// promotion gives true, while inactive and set up gives false.
    /// </summary>
    private void UpdateAvailability()
    {
        IsAvailable = _meldetraStatus is { IsActive: true } && !HasMeldetraPromotion();
    }

    private bool HasMeldetraPromotion()
    {
        // The product match ignores case, so a promotion tagged "Meldetra" also suppresses the
        // card.
        return _promotionProvider.ForPillar("monitor")
            .Any(promotion => string.Equals(promotion.Product, MeldetraProduct, System.StringComparison.OrdinalIgnoreCase));
    }

    private async Task OnClick(CancellationToken cancellationToken)
    {
        // The clicked reference follows the same set-up flag as the campaign state, so analytics
        // and URL agree.
        var reference = IsSetUp ? AnalyticsConsts.BannerMeldetraManageFeature : AnalyticsConsts.BannerMeldetraFinishSetup;
        _events.ItemClicked(
            AnalyticsConsts.MonitorDashboard,
            AnalyticsConsts.MonitorPromoCard,
            FendaTo.Core.Enums.UIItemType.Button,
            reference);

        // CurrentValue is read on each click, so an updated app URL setting applies without
        // recreating the card.
        var campaign = BuildCampaign();
        // The same campaign value goes into utm_campaign and nc. For example, a card that is not
        // set up sends "monitor-dynamic_meldetra_setup_card" in both.
        var plainUrl = _settings.CurrentValue.MeldetraAppUrl
            .AddQueryParameter("utm_campaign", campaign)
            .AddQueryParameter("nc", campaign);
        // Localization and authentication both run on the URL that is already tagged.
        var localizedUrl = _localizedUrlProvider.Localize(plainUrl);
        var url = await _authenticatedUrlBuilder.Build(localizedUrl);

        await _browser.Open(url);
        // Runs only after the browser open completes, so an exception earlier in the method skips
        // it.
        _userProductsFocusRefresher.ScheduleRefreshOnNextFocus();
    }

    private string BuildCampaign()
    {
        var state = IsSetUp ? "open" : "setup";
        return $"monitor-dynamic_{MeldetraProduct}_{state}_card";
    }
}
