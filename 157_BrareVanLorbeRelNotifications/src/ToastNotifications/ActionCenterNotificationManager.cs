/*
 * Shows, removes and lists Windows action center notifications through IToastNotifierAdapter.
 * ShowNotification is fire-and-forget: it awaits ShowNotificationAsync, which runs
 * ShowNotificationLogic through the dispatcher. That logic awaits the adapter, then tells the
 * interaction sink. A failure in the adapter raises FailedToShowNotification instead of
 * propagating. Listing reads the toolkit's toast history only while the toolkit feature flag is
 * on.
 */
#nullable enable
using Microsoft.Extensions.Logging;
using Microsoft.Toolkit.Uwp.Notifications;
using LorbeRel.Application.Services.ToastNotifications;
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.ToastNotifications;
using BrareVan.LorbeRel.Notifications.ToastNotifications;
using BrareVan.LorbeRel.Notifications.Contracts.ToastNotifications;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;
using System;
using System.Threading.Tasks;
using System.Linq;

namespace BrareVan.LorbeRel.Notifications.ToastNotifications;

public class ActionCenterNotificationManager : IActionCenterNotificationManager
{
    private readonly ILogger<ActionCenterNotificationManager> _logger;
    private readonly IToastNotifierAdapter _toastNotifier;
    private readonly IDispatcher _dispatcher;
    private readonly IFeatureConfigFacade _featureConfigFacade;
    private readonly NotificationInteractedEventsSink _notificationInteractedEventsSink;

    /// <summary>
    /// Raised from inside the dispatched show logic with the notification that failed. This is how
    /// callers learn of a show failure, because ShowNotificationAsync itself still completes
    /// normally.
    /// </summary>
    public event EventHandler<Notification>? FailedToShowNotification;

    public ActionCenterNotificationManager(
        IToastNotifierAdapter toastNotifier,
        IDispatcher dispatcher,
        IFeatureConfigFacade featureConfigFacade,
        NotificationInteractedEventsSink notificationInteractedEventsSink,
        ILogger<ActionCenterNotificationManager> logger)
    {
        _toastNotifier = toastNotifier;
        _featureConfigFacade = featureConfigFacade;
        _dispatcher = dispatcher;
        _notificationInteractedEventsSink = notificationInteractedEventsSink;
        _logger = logger;
    }


    /// <summary>
    /// An exception escaping an async void method is rethrown on the synchronization context, so
    /// everything is caught and logged here instead.
    /// </summary>
    public async void ShowNotification(Notification notification, int priority)
    {
        try
        {
            await ShowNotificationAsync(notification, priority);
        }
        catch (Exception e)
        {
            _logger.LogError(e, "An error occurred while attempting to show the notification with ID '{Id}' and title '{Title}'", notification.MessageId, notification.Title);
        }
    }

    public async Task ShowNotificationAsync(Notification notification, int priority)
    {
        await _dispatcher.InvokeAsync(() => ShowNotificationLogic(notification));
    }

    public void RemoveNotification(string messageId, string group)
    {
        // messageId and group must match the Tag and Group the adapter set when the toast was
        // shown. A null group falls back to "LorbeRel" on both sides.
        _toastNotifier.ClearNotification(messageId, group);
    }

    private async Task ShowNotificationLogic(Notification notification)
    {
        try
        {
            await _toastNotifier.Show(notification);
            // Reached only if Show did not throw. The adapter returns without showing anything
            // when the toolkit flag is off, so the sink is still told in that case.
            _notificationInteractedEventsSink.NotifyAllNotificationShowed(notification);
        }
        catch (Exception e)
        {
            _logger.LogError(e, "ActionCenterNotificationManager: Failed to show notification");
            FailedToShowNotification?.Invoke(this, notification);
        }
    }

    public async Task<string[]> GetActiveNotificationIds(string groupId)
    {
        try
        {
            // With the flag off no history is read, and callers get an empty array, as they also
            // do on any exception.
            if (await _featureConfigFacade.UseMsToolkitNotificationToasts())
            {
                // Tags are the MessageIds the adapter set at show time. For example, two live
                // toasts in group "G" tagged "a" and "b" give ["a","b"].
                return ToastNotificationManagerCompat.History.GetHistory()
                    .Where((item) => item.Group == groupId)
                    .Select((item) => item.Tag).ToArray();
            }
            return Array.Empty<string>();
        }
        catch (Exception e)
        {
            _logger.LogError(e, "ActionCenterNotificationManager: Failed to get action center history");
            return Array.Empty<string>();
        }
    }
}
