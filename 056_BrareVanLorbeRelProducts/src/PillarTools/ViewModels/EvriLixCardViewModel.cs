/*
 * Drives one product card for the "evrilix" product. UserProductsUpdated stores the latest product
 * status and the master password flag. PromotionsUpdated only checks availability again against
 * that stored status, so the card stays unavailable until a first product update has arrived. The
 * card's text, link style and status all come from the master password flag. A click records
 * analytics, then builds a campaign-tagged, localized, authenticated URL and opens it in the
 * browser.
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
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.UI.Commands;
using BrareVan.UI.Localization.Extensions;

namespace BrareVan.LorbeRel.Products.PillarTools.ViewModels;

internal sealed class EvriLixCardViewModel
    : Screen,
        IPillarToolCard,
        IAvailabilityState,
        IUiEventHandler<UserProductsUpdated>,
        IUiEventHandler<PromotionsUpdated>
{
    /// <summary>
    /// Whether the card should be shown. Only UpdateAvailability assigns it, and every assignment
    /// notifies bindings.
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

    private const string EvriLixProduct = "evrilix";

    private readonly ICurrentUser _currentUser;
    private readonly IPromotionProvider _promotionProvider;
    private readonly IAuthenticatedUrlBuilder _authenticatedUrlBuilder;
    private readonly ILocalizedUrlProvider _localizedUrlProvider;
    private readonly IOptionsMonitor<ProductSettings> _settings;
    private readonly IBrowser _browser;
    private readonly IBridaLiaUiEvents _events;
    private readonly IUserProductsFocusRefresher _userProductsFocusRefresher;

    /// <summary>
    /// Latest status from UserProductsUpdated. It stays null until the first such event, which
    /// keeps IsAvailable false.
    /// </summary>
    private EvriLixProductStatus? _lockerStatus;
    private bool _isAvailable;
    private bool _isMasterPasswordSet;

    public EvriLixCardViewModel(
        ICurrentUser currentUser,
        ICommandFactory commandFactory,
        IPromotionProvider promotionProvider,
        IAuthenticatedUrlBuilder authenticatedUrlBuilder,
        ILocalizedUrlProvider localizedUrlProvider,
        IOptionsMonitor<ProductSettings> settings,
        IBrowser browser,
        IBridaLiaUiEvents events,
        IUserProductsFocusRefresher userProductsFocusRefresher)
    {
        _currentUser = currentUser;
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
    /// Setting this also announces SecondaryText, IsSecondaryTextLink and Status, because all three
    /// are computed from the flag and the view would otherwise keep stale values.
    /// </summary>
    public bool IsMasterPasswordSet
    {
        get => _isMasterPasswordSet;
        private set
        {
            _isMasterPasswordSet = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(SecondaryText)));
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsSecondaryTextLink)));
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Status)));
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsMasterPasswordSet)));
        }
    }

    public string Product => EvriLixProduct;

    public string Heading => ProductTranslationKeys.EvriLixTitle.GetEnumValue();

    public string SecondaryText =>
        (IsMasterPasswordSet ? ProductTranslationKeys.EvriLixCardTextOpenApp : ProductTranslationKeys.EvriLixCardTextSetUp)
            .GetEnumValue();

    /// <summary>
    /// The secondary text acts as a link only while the master password is not set, which is when
    /// SecondaryText shows the set-up prompt.
    /// </summary>
    public bool IsSecondaryTextLink => !IsMasterPasswordSet;

    /// <summary>
    /// With no master password the card asks for action; once it is set, the card shows no status.
    /// </summary>
    public PillarToolCardStatus Status => IsMasterPasswordSet ? PillarToolCardStatus.None : PillarToolCardStatus.ActionRequired;

    public PillarToolCardImage Image { get; } = new ProductLogoImage(ProductLogo.EvriLix);
    /// <summary>
    /// Evaluated on every read, so a change in the user's threat protection subscription affects
    /// the next shown or clicked event without recreating the card.
    /// </summary>
    private string AnalyticsFormReference =>
        _currentUser.IsThreatProtectionSubscriptionActive()
            ? AnalyticsConsts.ProtectScreen
            : AnalyticsConsts.ProtectScreenLite;

    public IAsyncRelayCommand ClickCommand { get; }

    /// <summary>
    /// Records a shown event on each activation, before the base activation runs.
    /// </summary>
    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        _events.ItemShown(
            AnalyticsFormReference,
            AnalyticsConsts.ProtectPromoCard,
            FendaTo.Core.Enums.UIItemType.Button,
            AnalyticsConsts.EvriLix);

        return base.OnActivateAsync(cancellationToken);
    }

    /// <summary>
    /// Promotions changed, so availability is checked again against the last stored product status.
    /// </summary>
    public Task Handle(PromotionsUpdated notification, CancellationToken cancellationToken)
    {
        UpdateAvailability();
        return Task.CompletedTask;
    }

    /// <summary>
    /// UpdateAvailability reads the stored status rather than the property, so it sees the new
    /// value even though the flag is assigned first.
    /// </summary>
    public Task Handle(UserProductsUpdated notification, CancellationToken cancellationToken)
    {
        _lockerStatus = notification.UserProductStatus.EvriLixProductStatus;
        IsMasterPasswordSet = _lockerStatus.IsMasterPasswordSet;
        UpdateAvailability();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Requires a stored status, no "evrilix" promotion in the protect pillar, and either a paid
    /// and active product or a set master password. For example, an unpaid, active product with a
    /// master password set gives true, while a paid, inactive product with no master password gives
    /// false.
    /// </summary>
    private void UpdateAvailability()
    {
        IsAvailable = _lockerStatus is { } locker
            && !HasEvriLixPromotion()
            && ((locker.IsPaid && locker.IsActive) || locker.IsMasterPasswordSet);
    }

    private bool HasEvriLixPromotion()
    {
        return _promotionProvider.ForPillar("protect")
            .Any(promotion => string.Equals(promotion.Product, EvriLixProduct, System.StringComparison.OrdinalIgnoreCase));
    }

    private async Task OnClick(CancellationToken cancellationToken)
    {
        // The analytics reference follows the same flag as the campaign state, so manage versus
        // finish-setup matches the URL that is sent.
        var reference = IsMasterPasswordSet ? AnalyticsConsts.BannerEvriLixManageFeature : AnalyticsConsts.BannerEvriLixFinishSetup;
        _events.ItemClicked(
            AnalyticsFormReference,
            AnalyticsConsts.ProtectPromoCard,
            FendaTo.Core.Enums.UIItemType.Button,
            reference);

        // Settings are read through CurrentValue at click time, so a changed app URL is used on
        // the next click.
        var campaign = BuildCampaign();
        // utm_campaign and nc carry the same value. For example,
        // "protect-dynamic_evrilix_open_card" is sent once the master password is set.
        var plainUrl = _settings.CurrentValue.EvriLixAppUrl
            .AddQueryParameter("utm_campaign", campaign)
            .AddQueryParameter("nc", campaign);
        // Localization and authentication both work on the URL that already carries the campaign
        // parameters.
        var localizedUrl = _localizedUrlProvider.Localize(plainUrl);
        var url = await _authenticatedUrlBuilder.Build(localizedUrl);

        await _browser.Open(url);
        // Runs only after the browser open completes, so an exception anywhere earlier in the
        // method skips it.
        _userProductsFocusRefresher.ScheduleRefreshOnNextFocus();
    }

    private string BuildCampaign()
    {
        var state = IsMasterPasswordSet ? "open" : "setup";
        return $"protect-dynamic_{EvriLixProduct}_{state}_card";
    }
}
