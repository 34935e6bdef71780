/*
 * Maps raw sync payload cards into the SDK's ContentCard model. Each field is copied across, a
 * missing aspect ratio becomes 1.0 and the expiry is normalised. The event service is attached to
 * each card, which later uses it to report its own interactions.
 */
using System;
using BrareVan.BrazeWrapper.Models.Responses.Data;
using BrareVan.BrazeWrapper.Sdk.Internal.Events;
using BrareVan.BrazeWrapper.Sdk.Models;

namespace BrareVan.BrazeWrapper.Sdk.Extensions
{
    internal static class ContentCardPayloadExtensions
    {
        // Default aspect ratio when the payload omits it.
        internal const double DefaultAspectRatio = 1.0;

        /// <summary>
        /// TestCard keeps its default here, so cards built by this overload are not flagged as test
        /// cards; the second overload differs only in setting it.
        /// </summary>
        public static ContentCard GetContentCard(this CardsPayload card, IEventService eventService)
            => new()
            {
                Id = card.Id,
                Type = card.Type,
                Title = card.Title,
                Description = card.Description,
                LinkText = card.LinkText,
                Link = card.Link,
                Image = card.Image,
                AspectRatio = card.AspectRatio ?? DefaultAspectRatio,
                Viewed = card.Viewed,
                Removed = card.Removed,
                Pinned = card.Pinned,
                // 31/12/9999 means "never expires" — translate to null instead of leaking the magic date.
                ExpiresAt = card.ExpiresAt == DateTimeOffset.MaxValue ? null : card.ExpiresAt,
                Clicked = card.Clicked,
                Extras = card.Extras,
                CreatedAt = card.CreatedAt,
                EventService = eventService,
            };

        /// <summary>
        /// This uses the same mapping as the overload above plus TestCard, so the two field lists
        /// must be edited together or the overloads will drift apart.
        /// </summary>
        public static ContentCard GetContentCard(this CardsPayload card, bool isTestCard, IEventService eventService)
            => new()
            {
                Id = card.Id,
                Type = card.Type,
                Title = card.Title,
                Description = card.Description,
                LinkText = card.LinkText,
                Link = card.Link,
                Image = card.Image,
                AspectRatio = card.AspectRatio ?? DefaultAspectRatio,
                Viewed = card.Viewed,
                Removed = card.Removed,
                Pinned = card.Pinned,
                // 31/12/9999 means "never expires" — translate to null instead of leaking the magic date.
                ExpiresAt = card.ExpiresAt == DateTimeOffset.MaxValue ? null : card.ExpiresAt,
                Clicked = card.Clicked,
                Extras = card.Extras,
                CreatedAt = card.CreatedAt,
                EventService = eventService,
                TestCard = isTestCard
            };

        /// <summary>
        /// Array.ConvertAll keeps order and length, giving one ContentCard per payload, and every
        /// card shares the same event service; a null array makes ConvertAll throw
        /// ArgumentNullException.
        /// </summary>
        public static ContentCard[] GetContentCards(this CardsPayload[] cards, IEventService eventService)
            => Array.ConvertAll(cards, input => input.GetContentCard(eventService));
    }
}
