/*
 * View model for one promotion shown in a pillar's tool list, using the promotion's icon, short
 * title and call-to-action text. Activating it reports an analytics shown event. Clicking it
 * reports a click, then builds the promotion's call-to-action URL for the pillar, localizes and
 * authenticates it, and opens it in the browser. Finally it schedules a promotion refresh for the
 * next focus.
 */
using CommunityToolkit.Mvvm.Input;
using BrareVan.FendaTo.Core.Enums;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Products.Api.Models;
using BrareVan.LorbeRel.Products.Common;
using BrareVan.LorbeRel.Products.Services;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.UI.Commands;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Products.PillarTools.ViewModels;

internal sealed class PromotionCardViewModel : Caliburn.Micro.Screen, IPillarToolCard
{
    private readonly Promotion _promotion;
    private readonly string _pillar;
    private readonly System.Func<string> _analyticsFormReference;
    private readonly string _analyticsItemName;
    private readonly IAuthenticatedUrlBuilder _authenticatedUrlBuilder;
    private readonly ILocalizedUrlProvider _localizedUrlProvider;
    private readonly IBrowser _browser;
    private readonly IPromotionFocusRefresher _promotionFocusRefresher;
    private readonly IBridaLiaUiEvents _events;

    public string Product => _promotion.Product ?? string.Empty;

    /// <summary>
    /// A new image is built on every read from the promotion's default and light icon links.
    /// </summary>
    public PillarToolCardImage Image => new RemoteIconImage(
        _promotion.Metadata.IconLink,
        _promotion.Metadata.IconLinkLightOrFallback,
        _promotion.Product);

    public string Heading => _promotion.Metadata.ShortTitle;
    public string SecondaryText => _promotion.Metadata.ShortCtaButtonText;
    /// <summary>
    /// These are fixed values: the secondary text always shows as a link and the status is always
    /// Locked.
    /// </summary>
    public bool IsSecondaryTextLink => true;
    public PillarToolCardStatus Status => PillarToolCardStatus.Locked;

    public IAsyncRelayCommand ClickCommand { get; }

    public PromotionCardViewModel(
        Promotion promotion,
        string pillar,
        System.Func<string> analyticsFormReference,
        string analyticsItemName,
        ICommandFactory commandFactory,
        IAuthenticatedUrlBuilder authenticatedUrlBuilder,
        ILocalizedUrlProvider localizedUrlProvider,
        IBrowser browser,
        IPromotionFocusRefresher promotionFocusRefresher,
        IBridaLiaUiEvents events)
    {
        _promotion = promotion;
        _pillar = pillar;
        _analyticsFormReference = analyticsFormReference;
        _analyticsItemName = analyticsItemName;
        _authenticatedUrlBuilder = authenticatedUrlBuilder;
        _localizedUrlProvider = localizedUrlProvider;
        _browser = browser;
        _promotionFocusRefresher = promotionFocusRefresher;
        _events = events;
        // The command is created through the factory under its own property name.
        ClickCommand = commandFactory.Create(nameof(ClickCommand), OnClick);
    }

    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // Reported on every activation, so a card that is activated again reports again. A missing
        // identifier is sent as an empty string.
        _events.ItemShown(
            _analyticsFormReference(),
            _analyticsItemName,
            UIItemType.Item,
            _promotion.Identifier ?? string.Empty);

        return base.OnActivateAsync(cancellationToken);
    }

    private async Task OnClick(CancellationToken cancellationToken)
    {
        _events.ItemClicked(
            _analyticsFormReference(),
            _analyticsItemName,
            UIItemType.Item,
            _promotion.Identifier ?? string.Empty);

        // The CTA link, pillar and identifier go into the URL builder. The result is localized
        // first and authenticated second.
        var url = PromotionCtaUrlBuilder.Build(_promotion.Metadata.CtaLink, _pillar, _promotion.Identifier ?? string.Empty);
        var localized = _localizedUrlProvider.Localize(url);
        var authenticated = await _authenticatedUrlBuilder.Build(localized);

        await _browser.Open(authenticated);
        // Scheduled only after the browser open completes, so a failure earlier in the method
        // skips it.
        _promotionFocusRefresher.ScheduleRefreshOnNextFocus();
    }
}
