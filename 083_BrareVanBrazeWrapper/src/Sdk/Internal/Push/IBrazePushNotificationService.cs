using System.Threading;
using System.Threading.Tasks;
using BrareVan.BrazeWrapper.Models.Responses;
using BrareVan.BrazeWrapper.Sdk.Models;

namespace BrareVan.BrazeWrapper.Sdk.Internal.Push;

/// <summary>
/// Handles receiving, fetching and subscription of push notifications. Payloads can arrive either
/// through ReceivePushNotification from an outside source or through FetchPushPayload from the
/// server. Subscribing and unsubscribing are exposed separately, so callers own the order of those
/// calls.
/// </summary>
internal interface IBrazePushNotificationService
{
    /// <summary>
    /// Receive push notification payload e.g. from background service or external source
    /// </summary>
    /// <param name="payload">Push notification payload</param>
    Task ReceivePushNotification(PushNotificationPayload payload, CancellationToken ct);

    /// <summary>
    /// Trigger fetching push notification payload from server
    /// </summary>
    Task<PushNotification> FetchPushPayload(CancellationToken ct);

    /// <summary>
    /// Subscribe for push notifications
    /// </summary>
    /// <param name="parameters">Push notification subscription parameters</param>
    Task SubscribeForPushNotifications(PushSubscriptionParameters parameters, CancellationToken ct);

    /// <summary>
    /// Unsubscribe from push notifications
    /// </summary>
    /// <param name="ct">cancellation token</param>
    Task UnsubscribeFromPushNotifications(CancellationToken ct);
}
