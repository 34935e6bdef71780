/*
 * Turns content card interactions into Braze events. Each public method first checks that the card
 * carries an event service. It then logs and skips a card without an ID, and otherwise sends one
 * event whose data lists only that card's ID through the card's own EventService. The card carries
 * both its data and the service used to report on it, and the payload mapping attaches that
 * service when cards are built. Only the impression path marks the card as viewed.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.BrazeWrapper.Models.Events;
using BrareVan.BrazeWrapper.Sdk.Exceptions;
using BrareVan.BrazeWrapper.Models.Types;
using BrareVan.BrazeWrapper.Sdk.Models;

namespace BrareVan.BrazeWrapper.Sdk.Extensions
{
    public static class ContentCardExtensions
    {
        public static async Task SendImpressionEvent(this ContentCard contentCard, ILogger? logger, CancellationToken ct)
        {
            // The service check runs before the ID check, so a card with no EventService throws
            // BrazeOperationException even when its ID is blank.
            ThrowIfNoEventService(contentCard);

            if (string.IsNullOrWhiteSpace(contentCard.Id))
            {
                logger?.LogInformation("No card ID is provided, skipping event sending: content card impression");
                // Viewed is set even though nothing was sent, so a card without an ID still reads
                // as seen afterwards.
                contentCard.Viewed = true;
                return;
            }

            logger?.LogInformation("Sending Braze event: content card impression | id={ContentCardId}", contentCard.Id);

            await contentCard.EventService.SendEvent(EventName.ContentCardImpression, new ContentCardEventData
            {
                Ids =
                [
                    contentCard.Id,
                ]
            }, ct).ConfigureAwait(false);

            // Viewed is set only after SendEvent completes; if it throws or is cancelled, the card
            // stays unviewed.
            contentCard.Viewed = true;
        }

        /// <summary>
        /// Dismissal only sends the event; the card's Removed flag is left as it was.
        /// </summary>
        public static async Task SendDismissalEvent(this ContentCard contentCard, ILogger? logger, CancellationToken ct)
        {
            ThrowIfNoEventService(contentCard);

            if (string.IsNullOrWhiteSpace(contentCard.Id))
            {
                logger?.LogInformation("No card ID is provided, skipping event sending: content card dismissal");
                return;
            }

            logger?.LogInformation("Sending Braze event: content card dismissal | id={ContentCardId}", contentCard.Id);

            await contentCard.EventService.SendEvent(EventName.ContentCardDismissal, new ContentCardEventData
            {
                Ids =
                [
                    contentCard.Id,
                ]
            }, ct).ConfigureAwait(false);
        }

        /// <summary>
        /// The content card service calls this for control-group cards that never reach
        /// subscribers; unlike the impression method, it leaves Viewed unchanged.
        /// </summary>
        public static async Task SendControlImpressionEvent(this ContentCard contentCard, ILogger? logger, CancellationToken ct)
        {
            ThrowIfNoEventService(contentCard);

            if (string.IsNullOrWhiteSpace(contentCard.Id))
            {
                logger?.LogInformation("No card ID is provided, skipping event sending: content card control impression");
                return;
            }

            logger?.LogInformation("Sending Braze event: content card control impression | id={ContentCardId}", contentCard.Id);

            await contentCard.EventService.SendEvent(EventName.ContentCardControlImpression, new ContentCardEventData
            {
                Ids =
                [
                    contentCard.Id,
                ]
            }, ct).ConfigureAwait(false);
        }

        /// <summary>
        /// Only the event is sent; Clicked on the card is not updated here.
        /// </summary>
        public static async Task SendClickEvent(this ContentCard contentCard, ILogger? logger, CancellationToken ct)
        {
            ThrowIfNoEventService(contentCard);

            if (string.IsNullOrWhiteSpace(contentCard.Id))
            {
                logger?.LogInformation("No card ID is provided, skipping event sending: content card click");
                return;
            }

            logger?.LogInformation("Sending Braze event: content card click | id={ContentCardId}", contentCard.Id);

            await contentCard.EventService.SendEvent(EventName.ContentCardClick, new ContentCardEventData
            {
                Ids =
                [
                    contentCard.Id,
                ]
            }, ct).ConfigureAwait(false);
        }

        /// <summary>
        /// This is the shared precondition for all four senders, and a missing service raises an
        /// exception rather than a logged skip.
        /// </summary>
        private static void ThrowIfNoEventService(ContentCard contentCard)
        {
            if (contentCard.EventService is null)
            {
                throw new BrazeOperationException("Unable to send Braze event because EventService is not provided!");
            }
        }
    }
}
