/*
 * Converts a push payload from a response into the PushNotification model and attaches the given
 * event service, so the notification's click extensions can later send events. Embedded card data
 * becomes a content card marked as a test card, and each action button is copied into a
 * PushActionButton.
 */
using BrareVan.BrazeWrapper.Models.Responses;
using BrareVan.BrazeWrapper.Models.Responses.Data;
using BrareVan.BrazeWrapper.Sdk.Internal.Events;
using BrareVan.BrazeWrapper.Sdk.Models;

namespace BrareVan.BrazeWrapper.Sdk.Extensions;

internal static class PushResponseExtensions
{
    /// <summary>
    /// payload.ActionButtons must not be null, because Array.ConvertAll throws
    /// ArgumentNullException on a null array; a null CardData simply leaves CardData null.
    /// </summary>
    public static PushNotification GetPushNotification(
        this PushNotificationPayload payload,
        IEventService eventService) => new()
    {
        Title = payload.Title,
        Body = payload.Body,
        IconUrl = payload.IconUrl,
        ImageUrl = payload.ImageUrl,
        RequiresInteraction = payload.RequiresInteraction,
        ActionUrl = payload.ActionUrl,
        CampaignId = payload.CampaignId,
        ExtraData = payload.ExtraData,
        PushFetchTestTriggersKey = payload.PushFetchTestTriggersKey,
        CardData = payload.CardData?.GetContentCard(isTestCard: true, eventService),
        CardDataUserId = payload.CardDataUserId,
        ActionButtons = Array.ConvertAll(payload.ActionButtons, GetPushActionButton),
        EventService = eventService,
    };

    private static PushActionButton GetPushActionButton(
        PushActionButtonPayload payload) => new()
    {
        Type = payload.Type,
        Title = payload.Title,
        Action = payload.Action,
        Url = payload.Url,
    };
}
