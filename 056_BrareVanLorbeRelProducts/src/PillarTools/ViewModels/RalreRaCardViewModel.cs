/*
 * Base for the "ralrera" product card, shared by pillar-specific subclasses that supply the pillar
 * name, the analytics item name and the analytics form reference. The pillar decides which
 * promotions hide the card and becomes the campaign prefix. UserProductsUpdated stores the product
 * status and the master password flag. PromotionsUpdated checks availability again against that
 * stored status, so the card stays unavailable until the first product update. A click records
 * analytics and opens a campaign-tagged, localized, authenticated app URL.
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

internal abstract class RalreRaCardViewModel
    : Screen,
        IPillarToolCard,
        IAvailabilityState,
        IUiEventHandler<UserProductsUpdated>,
        IUiEventHandler<PromotionsUpdated>
{
    public bool IsAvailable
    {
        get => _isAvailable;
        private set
        {
            _isAvailable = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsAvailable)));
        }
    }

    private const string RalreRaProduct = "ralrera";

    /// <summary>
    /// Used both as the pillar to search for promotions and as the campaign prefix, so the value a
    /// subclass passes changes both.
    /// </summary>
    private readonly string _pillar;
    private readonly string _analyticsItemName;
    private readonly IPromotionProvider _promotionProvider;
    private readonly IAuthenticatedUrlBuilder _authenticatedUrlBuilder;
    private readonly ILocalizedUrlProvider _localizedUrlProvider;
    private readonly IOptionsMonitor<ProductSettings> _settings;
    private readonly IBrowser _browser;
    private readonly IBridaLiaUiEvents _events;
    private readonly IUserProductsFocusRefresher _userProductsFocusRefresher;

    /// <summary>
    /// Null until the first UserProductsUpdated; while it is null, IsAvailable stays false.
    /// </summary>
    private RalreRaProductStatus? _passStatus;
    private bool _isAvailable;
    private bool _isMasterPasswordSet;

    protected RalreRaCardViewModel(
        string pillar,
        string analyticsItemName,
        ICommandFactory commandFactory,
        IPromotionProvider promotionProvider,
        IAuthenticatedUrlBuilder authenticatedUrlBuilder,
        ILocalizedUrlProvider localizedUrlProvider,
        IOptionsMonitor<ProductSettings> settings,
        IBrowser browser,
        IBridaLiaUiEvents events,
        IUserProductsFocusRefresher userProductsFocusRefresher)
    {
        _pillar = pillar;
        _analyticsItemName = analyticsItemName;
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
    /// Also announces SecondaryText, IsSecondaryTextLink and Status, which are computed from this
    /// flag.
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

    public string Product => RalreRaProduct;

    public string Heading => ProductTranslationKeys.RalreRaTitle.GetEnumValue();

    public string SecondaryText =>
        (IsMasterPasswordSet ? ProductTranslationKeys.RalreRaCardTextOpenApp : ProductTranslationKeys.RalreRaCardTextSetUp)
            .GetEnumValue();

    public bool IsSecondaryTextLink => !IsMasterPasswordSet;

    /// <summary>
    /// A missing master password means action required; once it is set, the card shows no status.
    /// </summary>
    public PillarToolCardStatus Status => IsMasterPasswordSet ? PillarToolCardStatus.None : PillarToolCardStatus.ActionRequired;

    public PillarToolCardImage Image { get; } = new ProductLogoImage(ProductLogo.RalreRa);

    /// <summary>
    /// Supplied by the subclass and read on every shown and clicked event.
    /// </summary>
    protected abstract string AnalyticsFormReference { get; }

    public IAsyncRelayCommand ClickCommand { get; }

    /// <summary>
    /// Records a shown event on each activation, before the base activation runs.
    /// </summary>
    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        _events.ItemShown(
            AnalyticsFormReference,
            _analyticsItemName,
            FendaTo.Core.Enums.UIItemType.Button,
            AnalyticsConsts.RalreRa);

        return base.OnActivateAsync(cancellationToken);
    }

    /// <summary>
    /// Checks availability again from the stored status when promotions change.
    /// </summary>
    public Task Handle(PromotionsUpdated notification, CancellationToken cancellationToken)
    {
        UpdateAvailability();
        return Task.CompletedTask;
    }

    public Task Handle(UserProductsUpdated notification, CancellationToken cancellationToken)
    {
        _passStatus = notification.UserProductStatus.RalreRaProductStatus;
        IsMasterPasswordSet = _passStatus.IsMasterPasswordSet;
        UpdateAvailability();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Requires a stored status, no "ralrera" promotion in this card's pillar, and either a paid
    /// and active product or a set master password. For example, paid and active with no master
    /// password gives true, while unpaid with no master password gives false.
    /// </summary>
    private void UpdateAvailability()
    {
        IsAvailable = _passStatus is { } pass
            && !HasRalreRaPromotion()
            && ((pass.IsPaid && pass.IsActive) || pass.IsMasterPasswordSet);
    }

    private bool HasRalreRaPromotion()
    {
        // Searches only the pillar given to the constructor, and the product match ignores case.
        return _promotionProvider.ForPillar(_pillar)
            .Any(promotion => string.Equals(promotion.Product, RalreRaProduct, System.StringComparison.OrdinalIgnoreCase));
    }

    private async Task OnClick(CancellationToken cancellationToken)
    {
        // The analytics reference and the campaign state both follow the master password flag, so
        // they agree.
        var reference = IsMasterPasswordSet ? AnalyticsConsts.BannerRalreRaManageFeature : AnalyticsConsts.BannerRalreRaFinishSetup;
        _events.ItemClicked(
            AnalyticsFormReference,
            _analyticsItemName,
            FendaTo.Core.Enums.UIItemType.Button,
            reference);

        var campaign = BuildCampaign();
        // Settings are read through CurrentValue at click time, so a changed app URL applies on
        // the next click.
        var plainUrl = _settings.CurrentValue.RalreRaPillarAppUrl
            .AddQueryParameter("utm_campaign", campaign)
            .AddQueryParameter("nc", campaign);
        var localizedUrl = _localizedUrlProvider.Localize(plainUrl);
        var url = await _authenticatedUrlBuilder.Build(localizedUrl);

        await _browser.Open(url);
        // Reached only after the browser open completes, so an exception earlier in the method
        // skips it.
        _userProductsFocusRefresher.ScheduleRefreshOnNextFocus();
    }

    private string BuildCampaign()
    {
        var state = IsMasterPasswordSet ? "open" : "setup";
        // For example, the "monitor" pillar with a master password gives
        // "monitor-dynamic_ralrera_open_card", which goes into both utm_campaign and nc.
        return $"{_pillar}-dynamic_{RalreRaProduct}_{state}_card";
    }
}
