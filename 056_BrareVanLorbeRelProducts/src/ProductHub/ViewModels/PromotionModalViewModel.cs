/*
 * Backs a modal describing one promotion. The promotion is converted to a display model once, at
 * construction. Primary, secondary and link commands plus a close hook each report analytics. The
 * primary command opens the authenticated call-to-action link when there is one, then closes the
 * modal. The secondary command only closes it.
 */
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Products.Api.Models;
using BrareVan.LorbeRel.Products.Common;
using BrareVan.LorbeRel.Products.Services;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.UI.Aurora.Controls.Controls.Layout.Text;
using CancellationToken = System.Threading.CancellationToken;
using Caliburn.Micro;
using Task = System.Threading.Tasks.Task;
using CommunityToolkit.Mvvm.Input;

namespace BrareVan.LorbeRel.Products.ProductHub.ViewModels;

internal class PromotionModalViewModel : Screen
{
    public PromotionDisplayModel Promotion { get; }
    public IAsyncRelayCommand PrimaryCommand { get; }
    public IAsyncRelayCommand SecondaryCommand { get; }
    public IAsyncRelayCommand LinkCommand { get; }

    private readonly IBrowser _browser;
    private readonly IAuthenticatedUrlBuilder _authenticatedUrlBuilder;
    private readonly IBridaLiaUiEvents _events;

    public PromotionModalViewModel(Promotion promotion, IBrowser browser, IAuthenticatedUrlBuilder authenticatedUrlBuilder, IBridaLiaUiEvents events)
    {
        _browser = browser;
        _authenticatedUrlBuilder = authenticatedUrlBuilder;
        _events = events;
        PrimaryCommand = new AsyncRelayCommand(ExecutePrimary);
        SecondaryCommand = new AsyncRelayCommand(ExecuteSecondary);
        LinkCommand = new AsyncRelayCommand<LinkToken>(OnLinkClicked);
        Promotion = PromotionDisplayModel.From(promotion);
    }

    /// <summary>
    /// Sends a close click event with an empty product.
    /// </summary>
    public void OnModalClosed()
    {
        _events.ItemClicked(AnalyticsConsts.ProductHub, AnalyticsConsts.Close, FendaTo.Core.Enums.UIItemType.Button, string.Empty);
    }

    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        _events.ItemShown(AnalyticsConsts.ProductHub, AnalyticsConsts.LearnMoreBanner, FendaTo.Core.Enums.UIItemType.tabletmenu_tab, Promotion.Product);
        return base.OnActivateAsync(cancellationToken);
    }

    private Task OnLinkClicked(LinkToken link)
    {
        // A null token or a token without a link does nothing.
        if (link?.Link is null)
            return Task.CompletedTask;

        // Opens the link as given, without the authenticated URL builder. The returned task is not
        // awaited.
        _browser.Open(link.Link);
        return Task.CompletedTask;
    }

    private Task ExecuteSecondary()
    {
        // The secondary click is recorded before closing, so the event is sent even if closing is
        // refused.
        _events.ItemClicked(AnalyticsConsts.LearnMoreBanner, AnalyticsConsts.Close, FendaTo.Core.Enums.UIItemType.Button, string.Empty);
        return TryCloseAsync();
    }

    private async Task ExecutePrimary()
    {
        _events.ItemClicked(AnalyticsConsts.LearnMoreBanner, AnalyticsConsts.PromoBanner, FendaTo.Core.Enums.UIItemType.Button, Promotion.Product);
        // Without a call-to-action link, nothing is opened, but the modal still closes.
        if (Promotion.CtaLink is not null)
        {
            var url = await _authenticatedUrlBuilder.Build(Promotion.CtaLink);
            await _browser.Open(url);
        }

        await TryCloseAsync();
    }
}
