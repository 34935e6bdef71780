/*
 * Extension methods that send impression and click events for a slide-up in-app message through
 * its EventService. Both throw BrazeOperationException when the service is null, and both skip
 * sending with an information log when the trigger ID is blank. Otherwise each sends one event
 * with the trigger ID in a one-element array.
 */
using Microsoft.Extensions.Logging;
using BrareVan.BrazeWrapper.Models.Events;
using BrareVan.BrazeWrapper.Models.Types;
using BrareVan.BrazeWrapper.Sdk.Exceptions;
using BrareVan.BrazeWrapper.Sdk.Models;

namespace BrareVan.BrazeWrapper.Sdk.Extensions;

public static class SlideUpMessageExtensions
{
    /// <summary>
    /// Uses the same event name and data shape as the modal dialog impression, so both message
    /// kinds report impressions alike.
    /// </summary>
    public static async Task SendImpressionEvent(
        this SlideUpMessage slideUpMessage,
        ILogger? logger,
        CancellationToken ct)
    {
        ThrowIfNoService(slideUpMessage);

        if (string.IsNullOrWhiteSpace(slideUpMessage.TriggerId))
        {
            logger?.LogInformation("No trigger ID is provided, skipping event sending: in-app message impression");
            return;
        }

        logger?.LogInformation(
            "Sending Braze event: in-app message impression | trigger={TriggerId}",
            slideUpMessage.TriggerId);

        await slideUpMessage.EventService.SendEvent(
            EventName.InAppMessageImpression,
            new TriggersEventData { TriggerIds = new[] { slideUpMessage.TriggerId } },
            ct)
            .ConfigureAwait(false);
    }

    /// <summary>
    /// Reports a click on the message body itself as SlideUpMessageClick rather than as a button
    /// click, so no button ID is involved; a missing service throws before the trigger ID is looked
    /// at.
    /// </summary>
    public static async Task SendMessageClickEvent(
        this SlideUpMessage slideUpMessage,
        ILogger? logger,
        CancellationToken ct)
    {
        ThrowIfNoService(slideUpMessage);

        if (string.IsNullOrWhiteSpace(slideUpMessage.TriggerId))
        {
            logger?.LogInformation("No trigger ID is provided, skipping event sending: slide-up message click");
            return;
        }

        logger?.LogInformation(
            "Sending Braze event: slide-up message click | trigger={TriggerId}",
            slideUpMessage.TriggerId);

        await slideUpMessage.EventService.SendEvent(
            EventName.SlideUpMessageClick,
            new TriggersEventData { TriggerIds = new[] { slideUpMessage.TriggerId } },
            ct)
            .ConfigureAwait(false);
    }

    private static void ThrowIfNoService(SlideUpMessage slideUpMessage)
    {
        if (slideUpMessage.EventService is null)
        {
            throw new BrazeOperationException("Unable to send Braze event because EventService is not provided!");
        }
    }
}
