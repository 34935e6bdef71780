/*
 * Turns preview requests from the in-process event bus into closable popups in the top-right
 * notification area of the Aurora notification manager. Show requests go through ShowNotification,
 * which does nothing while the notification panel is available and otherwise builds a view model
 * by kind: incoming or finished Melranex drop transfers, monitor alerts, or generic in-app
 * previews. Each popup calls ShowNext when closed so the manager can move on to the next one, and
 * the details container being disabled or the app regaining focus does the same. Focus loss, the
 * shell window hiding and clear requests close popups in that area, and at startup every stored
 * notification still in the Present state is replayed.
 */
#nullable enable

using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Monitor.Models;
using BrareVan.LorbeRel.Notifications.Contracts;
using BrareVan.LorbeRel.Notifications.ViewModels.InAppNotifications.Models;
using BrareVan.LorbeRel.Notifications.ViewModels.InAppNotifications.PreviewNotifications;
using BrareVan.LorbeRel.Notifications.ViewModels.Notifications;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.Shell.ViewModels;
using BrareVan.UI.Aurora.Controls.Notifications;
using LorbeRel.Application.ViewModels.Shell;
using LorbeRel.Application.ViewModels.Shell.Messages;
using LorbeRel.Core.Messages.Shell;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Messages.InAppNotifications;
using LorbeRel.Core.Models.InAppNotifications;
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.Core.Models.Notifications.InAppNotifications;
using LorbeRel.Core.Models.Notifications.Other;
using LorbeRel.Core.Models.NotificationCenter.Contracts;
using LorbeRel.Shared;

namespace BrareVan.LorbeRel.Notifications.Views.InAppNotifications.PreviewNotifications;

/// <summary>
/// A handler that listens to preview notifications and creates a popup window to show them
/// </summary>
public class PreviewNotificationsHandler :
    IUiEventHandler<InAppnotificationDetailsContainerDisabled>,
    IUiEventHandler<InAppNotificationPreviewRequestedMessage>,
    IUiEventHandler<MelranexDropInAppNotificationPreviewRequestedMessage>,
    IUiEventHandler<ApplicationFocusChangedMessage>,
    IUiEventHandler<InAppNotificationPreviewClearMessage>,
    IUiEventHandler<ShellWindowHiddenMessage>,
    IAfterStartup
{
    /// <summary>
    /// Same string as the AreaName default of PreviewNotificationAreaMessage, so CloseAllInArea
    /// with this name reaches the popups that Show placed there.
    /// </summary>
    private const string InAppNotificationsTopRightArea = "AppNotificationsRightArea";
    private readonly INotificationManager _notificationManager;
    private readonly IShellViewModel _shellViewModel;
    private readonly IInAppNotificationService _appNotificationService;
    private readonly NotificationPanelViewModel _notificationPanelViewModel;
    private readonly IEventFacade _eventFacade;
    private readonly INavigator _navigator;
    private readonly ILoggerFactory _loggerFactory;
    /// <summary>
    /// Read through CurrentValue on each IsMonitorAlert call, so a config change applies to the
    /// next preview without rebuilding the handler.
    /// </summary>
    private readonly IOptionsMonitor<MonitorFeatureConfig> _featureConfig;

    public PreviewNotificationsHandler(
        INotificationManager notificationManager,
        IShellViewModel shellViewModel,
        IInAppNotificationService appNotificationService,
        NotificationPanelViewModel notificationPanelViewModel,
        IEventFacade eventFacade,
        INavigator navigator,
        ILoggerFactory loggerFactory,
        IOptionsMonitor<MonitorFeatureConfig> featureConfig)
    {
        _notificationManager = notificationManager;
        _shellViewModel = shellViewModel;
        _appNotificationService = appNotificationService;
        _notificationPanelViewModel = notificationPanelViewModel;
        _eventFacade = eventFacade;
        _navigator = navigator;
        _loggerFactory = loggerFactory;
        _featureConfig = featureConfig;
    }

    public async Task Handle(InAppNotificationPreviewRequestedMessage notification, CancellationToken cancellationToken)
    {
        await ShowNotification(notification.NotificationData);
    }

    public async Task Handle(MelranexDropInAppNotificationPreviewRequestedMessage notification, CancellationToken cancellationToken)
    {
        await ShowNotification(notification.Notification);
    }

    public async Task Handle(ApplicationFocusChangedMessage focusChangedMessage, CancellationToken cancellationToken)
    {
        // Showing resumes only when all three hold: an active item exists, the main view is active
        // and the app is focused; any other case, such as focused but on another view, closes
        // every popup in the area.
        if (focusChangedMessage.ActiveItem != null && _shellViewModel.IsMainViewActive() && focusChangedMessage.IsFocused)
        {
            await _notificationManager.ShowNext();
        }
        else
        {
            await _notificationManager.CloseAllInArea(InAppNotificationsTopRightArea);
        }
    }

    public async Task Handle(InAppNotificationPreviewClearMessage notification, CancellationToken cancellationToken)
    {
        // A null, empty or whitespace tag clears the whole area; otherwise only the notification
        // for that tag is closed, and the null-forgiving operator below holds because the check
        // here excludes null.
        if (notification.Tag.IsNullOrWhiteSpace())
        {
            await _notificationManager.CloseAllInArea(InAppNotificationsTopRightArea);
        }
        else
        {
            await _notificationManager.CloseNotification(notification.Tag!);
        }
    }

    public async Task Handle(ShellWindowHiddenMessage notification, CancellationToken cancellationToken)
    {
        await _notificationManager.CloseAllInArea(InAppNotificationsTopRightArea);
    }

    public async Task Handle(InAppnotificationDetailsContainerDisabled notification, CancellationToken cancellationToken)
    {
        await _notificationManager.ShowNext();
    }

    /// <summary>
    /// Replays stored notifications one at a time in service order; each still passes through
    /// ShowNotification, so none are shown if the panel is available at startup.
    /// </summary>
    public async Task OnAfterStartup()
    {
        var inAppNotifications = _appNotificationService.GetNotifications().Where(x => x.State == global::LorbeRel.Core.Models.InAppNotifications.InAppNotificationState.Present);
        foreach (InAppNotificationData notification in inAppNotifications)
        {
            await ShowNotification(notification);
        }
    }

    private async Task ShowNotification(InAppNotificationData notification)
    {
        // While the notification panel is available, previews are dropped rather than held back;
        // this method just returns and the notification is not shown.
        if (_notificationPanelViewModel.IsAvailable)
        {
            return;
        }

        // MelranexDropNotification is a subtype of InAppNotificationData, so it must be matched
        // first or it would fall into the generic preview path.
        if (notification is MelranexDropNotification melranexDropNotification)
        {
            await ShowMelranexDropNotification(melranexDropNotification);
        }
        else
        {
            await ShowInAppNotification(notification);
        }
    }

    private async Task ShowMelranexDropNotification(MelranexDropNotification notification)
    {
        // Incoming transfers get a pending view model, finished ones also get the navigator and a
        // logger; both popups are keyed by MessageId, call ShowNext on close, and mark the view
        // model shown when the close button is clicked, but neither sets OnShown.
        if (notification.IsIncomingTransfer)
        {
            MelranexDropInAppNotificationPreviewViewModel incomingInAppNotification = new(
                new MelranexDropInAppNotificationPending(_eventFacade, notification));
            await _notificationManager.Show(new PreviewNotificationAreaMessage
            {
                IsClosable = true,
                Content = incomingInAppNotification,
                Id = notification.MessageId,
                OnClose = async () => await _notificationManager.ShowNext(),
                OnCloseClick = async () => await incomingInAppNotification.ChangeStateToShown()
            });
        }
        else
        {
            MelranexDropInAppNotificationTransferFinishedPreviewViewModel finishedInAppNotification = new(
                new MelranexDropInAppNotificationFinished(
                    _eventFacade,
                    _navigator,
                    notification,
                    _loggerFactory.CreateLogger<MelranexDropInAppNotificationFinished>()));
            await _notificationManager.Show(new PreviewNotificationAreaMessage
            {
                IsClosable = true,
                Content = finishedInAppNotification,
                Id = notification.MessageId,
                OnClose = async () => await _notificationManager.ShowNext(),
                OnCloseClick = async () => await finishedInAppNotification.ChangeStateToShown()
            });
        }
    }

    private async Task ShowInAppNotification(InAppNotificationData notification)
    {
        InteractiveInAppNotification inAppNotificationData = new(
            _eventFacade,
            notification,
            _loggerFactory.CreateLogger<InteractiveInAppNotification>());

        // Monitor alerts get their own preview view model only when IsMonitorAlert is true; every
        // other type, including monitor events with the feature flag off, uses the generic
        // preview.
        InAppNotificationPreviewViewModel inAppNotification = IsMonitorAlert(notification)
            ? new MonitorAlertInAppNotificationPreviewViewModel(inAppNotificationData, _eventFacade)
            : new InAppNotificationPreviewViewModel(inAppNotificationData, _eventFacade);

        // OnShown publishes the delay since creation, with both sides in UTC: a notification
        // created at 10:00:00 local time in UTC+2 is 08:00:00 UTC, so showing it at 08:00:05 UTC
        // reports 5 seconds instead of a skew by the offset.
        await _notificationManager.Show(new PreviewNotificationAreaMessage
        {
            IsClosable = true,
            Content = inAppNotification,
            Id = notification.MessageId,
            OnClose = async () => await _notificationManager.ShowNext(),
            OnShown = () => _eventFacade.PublishAndForget(new InAppNotificationShown(notification, InAppInteractiveNotificationClickedSource.Element, DateTime.UtcNow - notification.Created.ToUniversalTime())),
            OnCloseClick = async () => await inAppNotification.ChangeStateToShown()
        });
    }

    /// <summary>
    /// Needs both the monitor pillar flag and a login-attempt or file-leak event type; either one
    /// alone yields false.
    /// </summary>
    private bool IsMonitorAlert(InAppNotificationData notification) =>
        _featureConfig.CurrentValue.IsMonitorPillarEnabled &&
        notification.InAppNotificationType is
            InAppNotificationEventType.MonitorLoginAttempt
            or InAppNotificationEventType.MonitorFileLeak;
}
