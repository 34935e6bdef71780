/*
 * Holds the single promotion banner shown in the product hub, plus a theme flag used to style it.
 * The banner is filled from the promotion provider at initialization and replaced on each
 * PromotionsUpdated event. When a promotion lacks valid banner data, the raw promotion and the
 * display model are both cleared together. The button opens the call-to-action link through an
 * authenticated URL. The hyperlink records a click and opens a modal only when the raw promotion
 * has valid modal data. The light-theme flag is read from the theme manager once and then follows
 * ThemeChangedMessage.
 */
using System.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Themes;
using BrareVan.LorbeRel.Products.Api.Extensions;
using BrareVan.LorbeRel.Products.Api.Interfaces;
using BrareVan.LorbeRel.Products.Api.Models;
using BrareVan.LorbeRel.Products.Api.Providers;
using BrareVan.LorbeRel.Products.Common;
using BrareVan.LorbeRel.Products.Services;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.UI.Aurora.Controls.Controls.Layout.Text;
using CancellationToken = System.Threading.CancellationToken;
using Caliburn.Micro;
using Task = System.Threading.Tasks.Task;
using RalsaFen.Controls.Theming;
using BrareVan.Communication.InProcess;

namespace BrareVan.LorbeRel.Products.ProductHub.ViewModels;

internal class PromotionBannerViewModel
    : Screen, IEventHandler<PromotionsUpdated>, IUiEventHandler<ThemeChangedMessage>
{
    private readonly IPromotionProvider _promotionProvider;
    private readonly IAuthenticatedUrlBuilder _authenticatedUrlBuilder;
    private readonly IBrowser _browser;
    private readonly IBridaLiaUiEvents _events;
    private readonly IDialogService _dialogService;
    /// <summary>
    /// The raw promotion is kept next to Banner because the modal and HasValidModalData need the
    /// full Promotion, not the display model. UpdateBanner and the clearing branches keep the two
    /// in step.
    /// </summary>
    private Promotion _activePromotion;

    private PromotionDisplayModel _banner;
    public PromotionDisplayModel Banner
    {
        get => _banner;
        private set
        {
            _banner = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Banner)));
        }
    }

    private bool _isLightTheme;
    public bool IsLightTheme
    {
        get => _isLightTheme;
        private set
        {
            _isLightTheme = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsLightTheme)));
        }
    }

    public IAsyncRelayCommand ButtonClickCommand { get; }
    public IAsyncRelayCommand HyperLinkClickCommand { get; }

    public PromotionBannerViewModel(
        IPromotionProvider promotionProvider,
        IAuthenticatedUrlBuilder authenticatedUrlBuilder,
        IBrowser browser,
        IBridaLiaUiEvents events,
        IDialogService dialogService,
        IThemeManager themeManager)
    {
        _promotionProvider = promotionProvider;
        _authenticatedUrlBuilder = authenticatedUrlBuilder;
        _browser = browser;
        _events = events;
        _dialogService = dialogService;
        IsLightTheme = themeManager.GetActiveTheme() == Theme.Light;
        ButtonClickCommand = new AsyncRelayCommand(ButtonClick);
        HyperLinkClickCommand = new AsyncRelayCommand(HyperLinkClick);
    }

    private async Task ButtonClick()
    {
        // Returns quietly when no banner is set or the banner has no call-to-action link.
        if (Banner?.CtaLink is not { } link) return;

        // The URL is built before the click is recorded. If Build throws, no click event is sent
        // and the browser is not opened.
        var url = await _authenticatedUrlBuilder.Build(link);
        _events.ItemClicked(AnalyticsConsts.ProductHub, "promo_banner", FendaTo.Core.Enums.UIItemType.Button, Banner.Product);
        await _browser.Open(url);
    }

    private async Task HyperLinkClick()
    {
        // The click is recorded even when no modal follows. The product passed may be null when no
        // promotion is active.
        _events.ItemClicked(AnalyticsConsts.ProductHub, AnalyticsConsts.LearnMoreBanner, FendaTo.Core.Enums.UIItemType.Button, _activePromotion?.Product);
        if (_activePromotion?.HasValidModalData() is true)
        {
            await _dialogService.ShowModal(new PromotionModalViewModel(_activePromotion, _browser, _authenticatedUrlBuilder, _events));
        }
    }

    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // The shown event is sent only while a promotion is active, so activating an empty banner
        // sends no analytics.
        if (_activePromotion is not null)
        {
            _events.ItemShown(AnalyticsConsts.ProductHub, "product_hub_promotion", FendaTo.Core.Enums.UIItemType.tabletmenu_tab, _activePromotion.Product);
        }
        return base.OnActivateAsync(cancellationToken);
    }

    protected override Task OnInitializeAsync(CancellationToken cancellationToken)
    {
        // Reads the provider's current banner. Later changes arrive through
        // Handle(PromotionsUpdated) with the banner carried by the message.
        if (_promotionProvider.Banner?.HasValidBannerData() is true)
        {
            UpdateBanner(_promotionProvider.Banner);
        }
        else
        {
            _activePromotion = null;
            Banner = null;
        }
        return base.OnInitializeAsync(cancellationToken);
    }

    public Task Handle(PromotionsUpdated notification, CancellationToken cancellationToken)
    {
        // Same validity rule as initialization. An invalid or missing banner clears both fields,
        // so a stale promotion is not left behind.
        if (notification.Banner?.HasValidBannerData() is true)
        {
            UpdateBanner(notification.Banner);
        }
        else
        {
            _activePromotion = null;
            Banner = null;
        }
        return Task.CompletedTask;
    }

    public Task Handle(ThemeChangedMessage notification, CancellationToken cancellationToken)
    {
        IsLightTheme = notification.Theme == Theme.Light;
        return Task.CompletedTask;
    }

    /// <summary>
    /// Sets both fields in one place, so _activePromotion always matches what Banner was built
    /// from.
    /// </summary>
    private void UpdateBanner(Promotion newBanner)
    {
        _activePromotion = newBanner;
        Banner = PromotionDisplayModel.From(newBanner);
    }
}
