/*
 * Keeps the client's content cards in step with the Braze sync endpoint. RefreshCards allows one
 * fetch at a time and posts the last sync and last card-update timestamps. It maps the reply to
 * cards, drops removed and expired ones, and reports impressions for unseen control cards. It then
 * stores the remaining set as the latest snapshot and hands it to every registered handler.
 * ShowDashboardCard reuses that snapshot to push one extra card to the handlers without fetching.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.BrazeWrapper.Http;
using BrareVan.BrazeWrapper.Http.Builders;
using BrareVan.BrazeWrapper.Http.Extensions;
using BrareVan.BrazeWrapper.Http.Models;
using BrareVan.BrazeWrapper.Models.Responses;
using BrareVan.BrazeWrapper.Models.Types;
using BrareVan.BrazeWrapper.Sdk.Internal.Events;
using BrareVan.BrazeWrapper.Sdk.Extensions;
using BrareVan.BrazeWrapper.Sdk.Models;

namespace BrareVan.BrazeWrapper.Sdk.Internal.ContentCards
{
    internal class BrazeContentCardService : IBrazeContentCardService
    {
        private readonly HttpRequestBuilder _httpRequestBuilder;
        private readonly IDeferredRetryExecutor _deferredRetryExecutor;
        private readonly IEventService _eventService;
        private readonly IContentCardHandler[] _handlers;
        private readonly SessionTracker _sessionTracker;
        private readonly TimeProvider _timeProvider;
        private readonly ILogger<BrazeContentCardService> _logger;

        /// <summary>
        /// Both cursors start at the Unix epoch, so the first request asks from the beginning;
        /// FetchCards overwrites them from each successful response.
        /// </summary>
        private DateTimeOffset _lastFullSyncAt;
        private DateTimeOffset _lastCardUpdatedAt;

        /// <summary>
        /// The value 0 means idle and 1 means a refresh is running; it is changed only through
        /// Interlocked.
        /// </summary>
        private int _isFetching;
        /// <summary>
        /// The array is replaced as a whole rather than edited, so ShowDashboardCard can read it
        /// while a refresh swaps it.
        /// </summary>
        private ContentCard[] _latestCards;

        public BrazeContentCardService(
            HttpRequestBuilder httpRequestBuilder,
            IDeferredRetryExecutor deferredRetryExecutor,
            IEventService eventService,
            IEnumerable<IContentCardHandler> handlers,
            SessionTracker sessionTracker,
            TimeProvider timeProvider,
            ILogger<BrazeContentCardService> logger)
        {
            _httpRequestBuilder = httpRequestBuilder;
            _deferredRetryExecutor = deferredRetryExecutor;
            _eventService = eventService;
            // The handlers are copied to an array once, so the set of handlers is fixed for the
            // service's lifetime.
            _handlers = handlers.ToArray();
            _sessionTracker = sessionTracker;
            _timeProvider = timeProvider;
            _logger = logger;
            _lastFullSyncAt = DateTimeOffset.UnixEpoch;
            _lastCardUpdatedAt = DateTimeOffset.UnixEpoch;
            _latestCards = [];
        }

        public async Task RefreshCards(CancellationToken ct)
        {
            // This atomically flips 0 to 1. A concurrent call sees 1 and returns at once instead
            // of waiting, so that caller gets no fresh cards.
            if (Interlocked.CompareExchange(ref _isFetching, 1, 0) != 0)
            {
                _logger.LogDebug("Content cards are already being fetched, skipping refresh");
                return;
            }

            try
            {
                var cards = await FetchCards(ct)
                    .ConfigureAwait(false);

                var visible = cards
                    .Where(c => c.Removed is false && !IsExpired(c))
                    .ToArray();

                // The session is checked after the network wait because it may have ended
                // meanwhile; a dropped batch updates neither the snapshot nor the handlers.
                if (!_sessionTracker.HasSession)
                {
                    _logger.LogWarning("Session ended while content cards were being fetched, dropping the batch");
                    return;
                }

                var subscriberBound = await HandleControlCards(visible, ct)
                    .ConfigureAwait(false);

                Interlocked.Exchange(ref _latestCards, subscriberBound);

                await DispatchCards(subscriberBound, ct)
                    .ConfigureAwait(false);
            }
            catch (OperationCanceledException) when (ct.IsCancellationRequested)
            {
                _logger.LogWarning("Content card fetch cancelled");
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Content card fetch failed");
            }
            finally
            {
                // The flag is reset in finally so that a failed or cancelled fetch does not block
                // later refreshes.
                Interlocked.Exchange(ref _isFetching, 0);
            }
        }

        // Unlike RefreshCards this isn't gated against an in-flight fetch and isn't stored in `_latestCards`.
        public async Task ShowDashboardCard(ContentCard card, CancellationToken ct)
        {
            var snapshot = Volatile.Read(ref _latestCards);
            // Append builds a new array, so the stored snapshot itself stays unchanged.
            var cards = snapshot.Append(card).ToArray();

            await DispatchCards(cards, ct)
                .ConfigureAwait(false);
        }

        private async Task<ContentCard[]> FetchCards(CancellationToken ct)
        {
            var request = _httpRequestBuilder
                .PostTo("api/v3/content_cards/sync")
                .WithCardContentSyncRequestPayload()
                .WithLastSync(_lastFullSyncAt)
                .WithLastCardUpdate(_lastCardUpdatedAt)
                .Build();

            var response = await _deferredRetryExecutor.Execute(request, ct)
                .ThrowIfError(ct)
                .ProcessPayload<CardSyncResponsePayload>(ct)
                .ConfigureAwait(false);

            using (response)
            {
                var payload = response.Payload;
                // The cursors advance before filtering and the session check, so the next request
                // builds on this response even if the batch is later dropped.
                _lastFullSyncAt = payload.LastFullSyncAt;
                _lastCardUpdatedAt = payload.LastCardUpdatedAt;
                return payload.Cards.GetContentCards(_eventService);
            }
        }

        private bool IsExpired(ContentCard card)
            => card.ExpiresAt is { } e && e <= _timeProvider.GetUtcNow();

        // Invisible control-group cards are diverted here: they don't reach subscribers and neither does their impression.
        private async Task<ContentCard[]> HandleControlCards(ContentCard[] cards, CancellationToken ct)
        {
            var subscriberCards = new List<ContentCard>(cards.Length);
            foreach (var c in cards)
            {
                if (c.Type != ContentCardType.Control)
                {
                    subscriberCards.Add(c);
                    continue;
                }

                // Control cards already marked as viewed are dropped without sending another
                // impression.
                if (c.Viewed)
                {
                    continue;
                }

                await c.SendControlImpressionEvent(_logger, ct)
                    .ConfigureAwait(false);
            }

            return subscriberCards.ToArray();
        }

        private async Task DispatchCards(ContentCard[] cards, CancellationToken ct)
        {
            // With no handlers, there is nothing to log or await.
            if (_handlers.Length is 0)
            {
                return;
            }

            _logger.LogDebug("Dispatching content cards | handlers={HandlerCount} count={CardCount}", _handlers.Length, cards.Length);

            // All handlers receive the same array and run concurrently, and every handler is
            // started before any failure is observed.
            await Task.WhenAll(_handlers.Select(h => h.Handle(cards, ct)))
                .PropagateExceptions()
                .ConfigureAwait(false);
        }
    }
}
