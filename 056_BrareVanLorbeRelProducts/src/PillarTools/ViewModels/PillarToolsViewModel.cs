/*
 * Conductor that lists a pillar's tool cards and keeps every child active while it is active.
 * Bundled cards are fixed at construction and shown only while available, with cards whose Status
 * is ActionRequired placed first. Their PropertyChanged events drive insertion, removal and
 * repositioning. Promotion cards for the pillar are discarded and recreated from the promotion
 * provider on each activation and on each PromotionsUpdated event received while active.
 * IsAvailable follows whether Items holds any card, and subclasses supply the pillar key and the
 * analytics names given to each promotion card.
 */
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Products.Api.Interfaces;
using BrareVan.LorbeRel.Products.Api.Models;
using BrareVan.LorbeRel.Products.Api.Providers;
using BrareVan.LorbeRel.Products.Messages;
using BrareVan.LorbeRel.Products.Services;
using BrareVan.LorbeRel.Protect.Zone;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.UI.Commands;
using LorbeRel.Core.Models.Notifications.Localization;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Products.PillarTools.ViewModels;

internal abstract partial class PillarToolsViewModel :
    Conductor<Screen>.Collection.AllActive,
    IUiEventHandler<PromotionsUpdated>,
    IUiEventHandler<LocalizationLanguageChanged>
{
    /// <summary>
    /// Holds every bundled card, listed or not. Each one is listened to for its whole lifetime, so
    /// a hidden card can reappear when it becomes available.
    /// </summary>
    private readonly IReadOnlyList<Screen> _bundledCards;

    private readonly IPromotionProvider _promotionProvider;
    private readonly ICommandFactory _commandFactory;
    private readonly IAuthenticatedUrlBuilder _authenticatedUrlBuilder;
    private readonly ILocalizedUrlProvider _localizedUrlProvider;
    private readonly IBrowser _browser;
    private readonly IPromotionFocusRefresher _promotionFocusRefresher;
    private readonly IBridaLiaUiEvents _events;
    private readonly ILogger<PillarToolsViewModel> _logger;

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

    protected PillarToolsViewModel(
        IEnumerable<Screen> bundledCards,
        IPromotionProvider promotionProvider,
        ICommandFactory commandFactory,
        IAuthenticatedUrlBuilder authenticatedUrlBuilder,
        ILocalizedUrlProvider localizedUrlProvider,
        IBrowser browser,
        IPromotionFocusRefresher promotionFocusRefresher,
        IBridaLiaUiEvents events,
        ILogger<PillarToolsViewModel> logger)
    {
        // Copied once so later enumerations see the same cards in the same order.
        _bundledCards = bundledCards.ToArray();

        _promotionProvider = promotionProvider;
        _commandFactory = commandFactory;
        _authenticatedUrlBuilder = authenticatedUrlBuilder;
        _localizedUrlProvider = localizedUrlProvider;
        _browser = browser;
        _promotionFocusRefresher = promotionFocusRefresher;
        _events = events;
        _logger = logger;

        foreach (var card in _bundledCards)
        {
            card.PropertyChanged += OnBundledCardPropertyChanged;
        }

        // Cards that are unavailable now are still subscribed above, and SyncBundledCard inserts
        // them later.
        foreach (var card in OrderBundledCards())
        {
            if (IsCardAvailable(card))
            {
                Items.Add(card);
            }
        }

        // Recomputed on every Items change, so bundled and promotion cards both count.
        Items.CollectionChanged += (_, _) => IsAvailable = Items.Count > 0;
        IsAvailable = Items.Count > 0;
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // Promotions are rebuilt before the base activation runs.
        await SyncPromotions(cancellationToken);
        await base.OnActivateAsync(cancellationToken);
    }

    public Task Handle(PromotionsUpdated notification, CancellationToken cancellationToken)
    {
        // Updates received while inactive are dropped, because OnActivateAsync resyncs on the next
        // activation anyway.
        if (!IsActive)
        {
            return Task.CompletedTask;
        }

        return SyncPromotions(cancellationToken);
    }

    public Task Handle(LocalizationLanguageChanged notification, CancellationToken cancellationToken)
    {
        // Only bundled cards are refreshed, including ones not currently listed; promotion cards
        // are left as they are.
        foreach (var card in _bundledCards)
        {
            card.Refresh();
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// Nothing awaits this async void handler, so its failures are caught and logged here.
    /// </summary>
    private async void OnBundledCardPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (sender is not Screen card)
        {
            return;
        }

        if (e.PropertyName == nameof(IPillarToolCard.Status))
        {
            // A Status change only moves a card that is already listed; adding and removing react
            // to IsAvailable alone.
            MoveBundledCardToItsPosition(card);
            return;
        }

        if (e.PropertyName != nameof(IAvailabilityState.IsAvailable))
        {
            return;
        }

        try
        {
            await SyncBundledCard(card, CancellationToken.None);
        }
        catch (Exception exception)
        {
            LogErrorSyncingBundledCard(exception, card.GetType().Name);
        }
    }

    private Task SyncBundledCard(Screen card, CancellationToken cancellationToken)
    {
        var isAdded = Items.Contains(card);

        // Nothing to do when the card's listed state already matches its availability.
        if (IsCardAvailable(card) == isAdded)
        {
            return Task.CompletedTask;
        }

        if (!isAdded)
        {
            // The card is activated only if the conductor is active; otherwise it waits for the
            // conductor's own activation.
            Items.Insert(GetBundledCardPosition(card), card);

            return IsActive
                ? ScreenExtensions.TryActivateAsync(card, cancellationToken)
                : Task.CompletedTask;
        }

        // Reached when the card is listed but no longer available; closing it takes it out of
        // Items.
        return DeactivateItemAsync(card, close: true, cancellationToken);
    }

    private void MoveBundledCardToItsPosition(Screen card)
    {
        // An unlisted card has no position to fix; SyncBundledCard places it when it is inserted.
        var currentPosition = Items.IndexOf(card);

        if (currentPosition < 0)
        {
            return;
        }

        // The target excludes the card itself, so it stays valid after the card is removed. With
        // Items [B, A, P] and A turning ActionRequired, the target is 0: A is removed from 1 and
        // inserted at 0, giving [A, B, P].
        var targetPosition = GetBundledCardPosition(card);

        if (targetPosition != currentPosition)
        {
            Items.RemoveAt(currentPosition);
            Items.Insert(targetPosition, card);
        }
    }

    private int GetBundledCardPosition(Screen card)
    {
        // Counts the listed bundled cards that come before this one in the current order. For
        // order [A, B, C] with A and C listed, B goes to index 1, ahead of any promotion cards.
        return OrderBundledCards()
            .TakeWhile(other => other != card)
            .Count(Items.Contains);
    }

    private IEnumerable<Screen> OrderBundledCards()
    {
        // OrderBy is stable, so cards with the same status keep their constructor order.
        return _bundledCards.OrderBy(card => RequiresAction(card) ? 0 : 1);
    }

    private static bool RequiresAction(Screen card)
    {
        return card is IPillarToolCard { Status: PillarToolCardStatus.ActionRequired };
    }

    private async Task SyncPromotions(CancellationToken cancellationToken)
    {
        // Copied with ToArray because closing a card removes it from Items during the loop.
        foreach (var card in Items.OfType<PromotionCardViewModel>().ToArray())
        {
            await DeactivateItemAsync(card, close: true, cancellationToken);
        }

        foreach (var promotion in _promotionProvider.ForPillar(Pillar))
        {
            // A fresh card is created per promotion on every sync, even if that promotion was
            // already shown.
            await ActivateItemAsync(CreateCard(promotion), cancellationToken);
        }
    }

    private PromotionCardViewModel CreateCard(Promotion promotion)
    {
        // The form reference is passed as a delegate, so it is read each time an analytics event
        // fires; the item name is read once here.
        return new PromotionCardViewModel(
            promotion,
            Pillar,
            () => AnalyticsFormReference,
            AnalyticsItemName,
            _commandFactory,
            _authenticatedUrlBuilder,
            _localizedUrlProvider,
            _browser,
            _promotionFocusRefresher,
            _events);
    }

    private static bool IsCardAvailable(Screen card)
    {
        // Cards that do not implement IAvailabilityState count as always available.
        return card is not IAvailabilityState availabilityState || availabilityState.IsAvailable;
    }

    protected abstract string Pillar { get; }
    protected abstract string AnalyticsFormReference { get; }
    protected abstract string AnalyticsItemName { get; }

    [LoggerMessage(
        Level = LogLevel.Error,
        Message = "Error while syncing the availability of pillar tools card '{card}'")]
    private partial void LogErrorSyncingBundledCard(Exception exception, string card);
}
