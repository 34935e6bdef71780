/*
 * Answers requests to show a notification's details. The view model type is chosen from the
 * notification: one with dynamic main body content gets the dynamic view model, every other one
 * gets the standard view model. If the container popup is already active, a different notification
 * replaces the current details and the window is restored from minimized, while the same
 * notification keeps its current view. Otherwise the container receives the new details and is
 * shown as a popup.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Common.Extensions;
using LorbeRel.Application.UIServices.Navigation.Dialog;
using LorbeRel.Core.Interfaces.DateTimeProvider;
using LorbeRel.Core.Messages.InAppNotifications;
using BrareVan.LorbeRel.Notifications.Contracts;

namespace BrareVan.LorbeRel.Notifications.ViewModels.InAppNotifications;


public class InAppNotificationDetailsResolver : IUiEventHandler<InAppNotificationDetailsRequested>
{
    private readonly IEventFacade _eventFacade;
    /// <summary>
    /// One injected container is reused for every request, so its IsActive state tells whether the
    /// popup is currently open.
    /// </summary>
    private readonly InAppNotificationDetailsContainerViewModel _detailsContainerViewModel;
    private readonly IDialogService _dialogService;
    private readonly IDateTimeProvider _dateTimeProvider;

    public InAppNotificationDetailsResolver(
        IEventFacade eventFacade, 
        InAppNotificationDetailsContainerViewModel detailsContainerViewModel, 
        IDialogService dialogService, 
        IDateTimeProvider dateTimeProvider)
    {
        _eventFacade = eventFacade;
        _detailsContainerViewModel = detailsContainerViewModel;
        _dialogService = dialogService;
        _dateTimeProvider = dateTimeProvider;
    }

    public async Task Handle(InAppNotificationDetailsRequested message, CancellationToken cancellationToken)
    {
        if (_detailsContainerViewModel.IsActive)
        {
            await ChangeToDifferentDetailsVm(message.Notification);
            // The window is restored even when the same notification was requested and the view
            // was kept.
            _detailsContainerViewModel.RaiseMinimizedWindow();
        }
        else
        {
            await _detailsContainerViewModel.SetNotificationDetailsVm(
                GetInAppNotificationDetailsViewModel(message.Notification));

            _dialogService.ShowPopup(_detailsContainerViewModel).SafeIgnore();
        }
    }

    private async Task ChangeToDifferentDetailsVm(InAppNotificationData notificationData)
    {
        // When the same message is requested again, the current view is kept.
        var isSameNotification = _detailsContainerViewModel.Details.NotificationData.EqualsById(notificationData);

        if (!isSameNotification)
        {
            await _detailsContainerViewModel.SetNotificationDetailsVm(GetInAppNotificationDetailsViewModel(notificationData));
        }
    }

    private IInAppNotificationDetails GetInAppNotificationDetailsViewModel(InAppNotificationData notification)
    {
        // A notification with no AppNotification is treated as non-dynamic and gets the standard
        // view model.
        if (notification.AppNotification?.DynamicMainBodyContent != null)
        {
            return new InAppDynamicNotificationDetailsViewModel(notification, _eventFacade, _dateTimeProvider);
        }
        return new InAppNotificationDetailsViewModel(notification, _eventFacade);
    }
}
