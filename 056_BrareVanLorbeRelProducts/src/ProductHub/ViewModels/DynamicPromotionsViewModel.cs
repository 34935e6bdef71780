/*
 * Shows dynamic promotions in two columns and opens a promotion's link when it is clicked. The
 * list comes from the promotion provider and keeps only entries that pass HasValidDynamicData.
 * Valid entries are dealt alternately into the left and right collections, and three flags then
 * tell the view which areas have content. The list is rebuilt once on initialization and again on
 * every PromotionsUpdated event. ThemeChangedMessage events only update IsLightTheme. A click
 * records an analytics event first, then opens the promotion's short call-to-action link after it
 * passes through the authenticated URL builder.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using RalsaFen.Controls.Collections;
using RalsaFen.Controls.Theming;
using BrareVan.Communication.InProcess;
using BrareVan.FendaTo.Core.Enums;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Themes;
using BrareVan.LorbeRel.Products.Api.Extensions;
using BrareVan.LorbeRel.Products.Api.Interfaces;
using BrareVan.LorbeRel.Products.Api.Providers;
using BrareVan.LorbeRel.Products.Common;
using BrareVan.LorbeRel.Products.Services;
using BrareVan.LorbeRel.Shell.Abstractions;

namespace BrareVan.LorbeRel.Products.ProductHub.ViewModels;

internal class DynamicPromotionsViewModel : Screen, IUiEventHandler<PromotionsUpdated>, IUiEventHandler<ThemeChangedMessage>
{
    private readonly IPromotionProvider _promotionProvider;
    private readonly IBrowser _browser;
    private readonly IAuthenticatedUrlBuilder _authenticatedUrlBuilder;
    private readonly IBridaLiaUiEvents _events;

    public ObservableRangeCollection<Api.Models.Promotion> RightColumnPromotions { get; } = [];
    public ObservableRangeCollection<Api.Models.Promotion> LeftColumnPromotions { get; } = [];

    public DynamicPromotionsViewModel(IPromotionProvider promotionProvider, 
        IBrowser browser,
        IAuthenticatedUrlBuilder authenticatedUrlBuilder,
        IBridaLiaUiEvents events,
        IThemeManager themeManager)
    {
        _promotionProvider = promotionProvider;
        _browser = browser;
        _authenticatedUrlBuilder = authenticatedUrlBuilder;
        _events = events;
        // The theme is read from the manager only once, here. Every later change arrives through
        // the ThemeChangedMessage handler.
        IsLightTheme = themeManager.GetActiveTheme() == Theme.Light;
        ClickCommand = new AsyncRelayCommand<Api.Models.Promotion>(OnPromotionClick);
    }

    public IAsyncRelayCommand ClickCommand { get; }

    private bool _hasPromoContent;
    public bool HasPromoContent
    {
        get => _hasPromoContent;
        private set
        {
            _hasPromoContent = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(HasPromoContent)));
        }
    }

    private bool _hasLeftColumnContent;
    public bool HasLeftColumnContent
    {
        get => _hasLeftColumnContent;
        private set
        {
            _hasLeftColumnContent = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(HasLeftColumnContent)));
        }
    }

    private bool _hasRightColumnContent;
    public bool HasRightColumnContent
    {
        get => _hasRightColumnContent;
        private set
        {
            _hasRightColumnContent = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(HasRightColumnContent)));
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

    /// <summary>
    /// PopulatePromotions does all its work synchronously and returns a completed task, so
    /// initialization finishes as soon as the columns are filled.
    /// </summary>
    protected override Task OnInitializeAsync(CancellationToken cancellationToken) => PopulatePromotions();

    public Task Handle(PromotionsUpdated notification, CancellationToken cancellationToken) => PopulatePromotions();

    public Task Handle(ThemeChangedMessage notification, CancellationToken cancellationToken)
    {
        IsLightTheme = notification.Theme == Theme.Light;
        return Task.CompletedTask;
    }

    private async Task OnPromotionClick(Api.Models.Promotion promotion)
    {
        // The analytics item name is built from the promotion's product. For example, a product
        // value of X gives "promo_list_X".
        var listItemName = $"promo_list_{promotion.Product}";
        _events.ItemClicked(AnalyticsConsts.ProductHub, listItemName, UIItemType.Button, string.Empty);

        // If Metadata is null, the null-conditional operator passes a null link to the builder.
        var authUrl = await _authenticatedUrlBuilder.Build(promotion.Metadata?.ShortCtaLink);
        await _browser.Open(authUrl);
    }

    private Task PopulatePromotions()
    {
        var dynamicPromotions = _promotionProvider.Dynamic
            .Where(p => p.HasValidDynamicData())
            .ToArray();
        var leftColumn = new List<Api.Models.Promotion>();
        var rightColumn = new List<Api.Models.Promotion>();

        // Even indices go left and odd indices go right. With five valid promotions, the left
        // column gets 0, 2 and 4 and the right gets 1 and 3, so the left column is never shorter
        // and leads by at most one.
        for (var i = 0; i < dynamicPromotions.Length; i++)
        {
            if (i % 2 == 0)
                leftColumn.Add(dynamicPromotions[i]);
            else
                rightColumn.Add(dynamicPromotions[i]);
        }

        // Both columns are rebuilt from the fresh lists on every call, so earlier promotions do
        // not stay in the view.
        LeftColumnPromotions.ReplaceRange(leftColumn);
        RightColumnPromotions.ReplaceRange(rightColumn);

        // The flags are set after the collections are filled. HasPromoContent reads the two column
        // flags, so it must be assigned last. Because index 0 always goes left, the right column
        // has content only when the left one does. An empty or fully filtered list sets all three
        // flags to false.
        HasLeftColumnContent = leftColumn.Count > 0;
        HasRightColumnContent = rightColumn.Count > 0;
        HasPromoContent = HasLeftColumnContent || HasRightColumnContent;

        return Task.CompletedTask;
    }
}
