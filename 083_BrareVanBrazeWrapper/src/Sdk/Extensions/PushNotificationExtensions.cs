/*
 * Extension methods that report clicks on a push notification, and on its action buttons, to Braze
 * through the notification's own EventService. Each method throws BrazeOperationException when
 * EventService is null. It then returns without sending, after an information log, when the
 * campaign ID or action ID is blank; otherwise it sends one event built from those IDs.
 */
using Microsoft.Extensions.Logging;
using BrareVan.BrazeWrapper.Models.Events;
using BrareVan.BrazeWrapper.Models.Types;
using BrareVan.BrazeWrapper.Sdk.Exceptions;
using BrareVan.BrazeWrapper.Sdk.Models;

namespace BrareVan.BrazeWrapper.Sdk.Extensions;

public static class PushNotificationExtensions
{
    /// <summary>
    /// The service check comes before the campaign check, so a missing service throws even for a
    /// notification that has no campaign ID.
    /// </summary>
    public static async Task SendPushClickEvent(
        this PushNotification pushNotification,
        ILogger? logger,
        CancellationToken ct)
    {
        ThrowIfNoService(pushNotification);

        if (string.IsNullOrWhiteSpace(pushNotification.CampaignId))
        {
            logger?.LogInformation("No campaign ID is provided, skipping event sending: push notification click");
            return;
        }

        logger?.LogInformation(
            "Sending Braze event: push notification click | campaign id={CampaignId}",
            pushNotification.CampaignId);

        await pushNotification.EventService.SendEvent(
            EventName.PushClick,
            new PushClickEventData { CampaignId = pushNotification.CampaignId },
            ct)
            .ConfigureAwait(false);
    }

    /// <summary>
    /// The campaign ID is checked before the action ID, so when both are blank only the campaign
    /// skip message is logged. A sent event carries both IDs under PushClickAction.
    /// </summary>
    public static async Task SendPushClickActionEvent(
        this PushNotification pushNotification,
        string actionId,
        ILogger? logger,
        CancellationToken ct)
    {
        ThrowIfNoService(pushNotification);

        if (string.IsNullOrWhiteSpace(pushNotification.CampaignId))
        {
            logger?.LogInformation(
                "No campaign ID is provided, skipping event sending: push notification click action");

            return;
        }

        if (string.IsNullOrWhiteSpace(actionId))
        {
            logger?.LogInformation("No action ID is provided, skipping event sending: push notification click action");
            return;
        }

        logger?.LogInformation(
            "Sending Braze event: push notification click action | campaign id={CampaignId} | action={ActionId}",
            pushNotification.CampaignId,
            actionId);

        await pushNotification.EventService.SendEvent(
            EventName.PushClickAction,
            new PushClickActionEventData { CampaignId = pushNotification.CampaignId, ActionId = actionId },
            ct)
            .ConfigureAwait(false);
    }

    private static void ThrowIfNoService(PushNotification pushNotification)
    {
        if (pushNotification.EventService is null)
        {
            throw new BrazeOperationException("Unable to send Braze event because EventService is not provided!");
        }
    }
}
