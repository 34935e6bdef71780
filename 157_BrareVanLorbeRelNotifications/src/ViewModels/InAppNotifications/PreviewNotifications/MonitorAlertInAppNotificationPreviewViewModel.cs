/*
 * Preview view model for monitor alert notifications. It reuses the interactive preview's binding,
 * action and shown-state logic unchanged.
 */
using BrareVan.LorbeRel.Notifications.ViewModels.InAppNotifications.Models;

namespace BrareVan.LorbeRel.Notifications.ViewModels.InAppNotifications.PreviewNotifications;

using Caliburn.Micro;


using Common.Extensions;
using global::LorbeRel.Core.Models.InAppNotifications;
using global::LorbeRel.Resources;
using Communication.InProcess;

/// <summary>
/// Adds no members, so all behaviour comes from InAppNotificationPreviewViewModel.
/// </summary>
public class MonitorAlertInAppNotificationPreviewViewModel : InAppNotificationPreviewViewModel
{
    public MonitorAlertInAppNotificationPreviewViewModel(InteractiveInAppNotification interactiveInAppNotification,
         IEventFacade eventFacade) :
        base(interactiveInAppNotification,
           eventFacade)
    {
    }
}
