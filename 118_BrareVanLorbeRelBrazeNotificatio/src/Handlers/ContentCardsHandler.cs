/*
 * Turns each Braze content card into notification data and hands the whole set to the notification
 * service for refresh. Each item carries callbacks that send that card's impression or click event
 * when invoked. These callbacks use CancellationToken.None and the handler's logger.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.BrazeWrapper.Sdk;
using BrareVan.BrazeWrapper.Sdk.Extensions;
using BrareVan.BrazeWrapper.Sdk.Models;
using BrareVan.LorbeRel.BrazeNotifications.Contracts;

namespace BrareVan.LorbeRel.BrazeNotifications.Handlers;

internal class ContentCardsHandler : IContentCardHandler
{
    private readonly ILogger<ContentCardsHandler> _logger;
    private readonly IBrazeNotificationService _notificationService;

    public ContentCardsHandler(ILogger<ContentCardsHandler> logger, IBrazeNotificationService notificationService)
    {
        _logger = logger;
        _notificationService = notificationService;
    }

    public Task Handle(ContentCard[] cards, CancellationToken ct)
    {
        _logger.LogInformation("Handled {Count} content cards.", cards.Length);
        // Select is lazy: the cards are mapped only when the service enumerates the sequence, and
        // again on each enumeration, so each enumeration builds new data objects.
        IEnumerable<ContentCardNotificationData> cardsData = cards.Select(card => new ContentCardNotificationData(
            card.Id,
            card.Title,
            card.Description,
            card.LinkText,
            card.Link,
            card.Image,
            card.Viewed,
            card.Pinned,
            card.CreatedAt,
            card.Type,
            () => card.SendImpressionEvent(_logger, CancellationToken.None),
            () => card.SendClickEvent(_logger, CancellationToken.None)));
        return _notificationService.RefreshContentCards(cardsData);
    }
}
