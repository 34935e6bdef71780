using BrareVan.BrazeWrapper.Sdk.Models;

namespace BrareVan.BrazeWrapper.Sdk;

/// <summary>
/// Received and pre-processes push notifications before delivering them to the host application.
/// </summary>
public interface IPushNotificationHandler
{
    /// <summary>
    /// Called when a push notification is received.
    /// </summary>
    Task HandleAsync(PushNotification notification, CancellationToken ct);
}
