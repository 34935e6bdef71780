/*
 * Decides whether preview notifications may be shown by combining the app's focus state with
 * whether the details container is open, reading both fresh on each call.
 */
using BrareVan.LorbeRel.Notifications.Shared.Common;
using BrareVan.LorbeRel.Notifications.ViewModels.InAppNotifications;
using LorbeRel.Core.Messages.InAppNotifications;

namespace BrareVan.LorbeRel.Notifications.Views.InAppNotifications.PreviewNotifications;

public class PreviewNotificationsValidation : IPreviewNotificationsValidation
{
    private readonly IAppFocusInspector _appFocusInspector;
    private readonly InAppNotificationDetailsContainerViewModel _inAppNotificationDetailsContainerViewModel;

    public PreviewNotificationsValidation(
        IAppFocusInspector appFocusInspector,
        InAppNotificationDetailsContainerViewModel inAppNotificationDetailsContainerViewModel)
    {
        _appFocusInspector = appFocusInspector;
        _inAppNotificationDetailsContainerViewModel = inAppNotificationDetailsContainerViewModel;
    }

    /// <summary>
    /// True when the app is either in focus or active and the details container is not active; an
    /// open details container blocks previews regardless of focus.
    /// </summary>
    public bool IsValidToNotify() =>
        (_appFocusInspector.IsApplicationInFocus() || _appFocusInspector.IsApplicationActive()) &&
        !_inAppNotificationDetailsContainerViewModel.IsActive;
}
