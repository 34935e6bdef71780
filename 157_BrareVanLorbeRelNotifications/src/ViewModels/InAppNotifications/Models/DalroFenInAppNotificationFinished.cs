/*
 * View model for a notification about an incoming transfer that has finished. The constructor
 * copies the notification state and then builds the two header halves from it. Each action method
 * logs a user journey event, then publishes an event or navigates, and only then asks for the
 * popup to close.
 */
using System.ComponentModel;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using static BrareVan.UI.Localization.Extensions.TranslationExtensions;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using LorbeRel.Application.UIServices.Navigation;
using LorbeRel.Application.ViewModels.FileSharing.Events;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Messages.FileSharing;
using LorbeRel.Core.Messages.Header;
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.Core.Models.Notifications;
using static LorbeRel.Resources.TranslationKeys;

namespace BrareVan.LorbeRel.Notifications.ViewModels.InAppNotifications.Models;

public class MelranexDropInAppNotificationFinished : MelranexDropInAppNotificationBase
{
    private readonly IEventFacade _eventFacade;
    private readonly INavigator _navigator;
    private readonly ILogger<MelranexDropInAppNotificationFinished> _logger;

    public MelranexDropInAppNotificationFinished(
        IEventFacade eventFacade,
        INavigator navigator,
        MelranexDropNotification notificationData,
        ILogger<MelranexDropInAppNotificationFinished> logger)
        : base(notificationData)
    {
        _eventFacade = eventFacade;
        _navigator = navigator;
        _logger = logger;

        NotificationData = notificationData;
        IsNotificationShown = notificationData.IsNotificationShown;
        // NotificationState must be assigned before the header helpers run, because both of them
        // switch on it; swapping the order would build the headers from the enum's default value.
        NotificationState = notificationData.NotificationState;
        BeginningOfNotificationHeader = GetBeginningOfHeader();
        EndingOfNotificationHeader = GetEndOfHeader();
    }

    public MelranexDropInAppNotificationState NotificationState { get; }

    private string beginningOfNotificationHeader = string.Empty;

    /// <summary>
    /// PropertyChanged is raised only when the text actually changes, using ordinal string
    /// equality.
    /// </summary>
    public string BeginningOfNotificationHeader
    {
        get { return beginningOfNotificationHeader; }
        set
        {
            if (!string.Equals(beginningOfNotificationHeader, value))
            {
                beginningOfNotificationHeader = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(BeginningOfNotificationHeader)));
            }
        }
    }

    private string endingOfNotificationHeader = string.Empty;

    public string EndingOfNotificationHeader
    {
        get { return endingOfNotificationHeader; }
        set
        {
            if (!string.Equals(endingOfNotificationHeader, value))
            {
                endingOfNotificationHeader = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(EndingOfNotificationHeader)));
            }
        }
    }

    /// <summary>
    /// For several files FileId is null, so the open event carries a null file id next to the
    /// transfer id as text. The close request is published only after the open event's publish has
    /// completed.
    /// </summary>
    public async Task OpenFileLocation()
    {
        _logger.LogUserJourneyEvent("DalroFenFileShareCompletedOpenFileLocationClicked");

        await _eventFacade.PublishAsync(new OpenFileLocationEvent(TransferId.ToString(), base.FileId));
        await _eventFacade.PublishAsync(new CloseInAppNotificationPopup());
    }

    /// <summary>
    /// Navigation to the file sharing history is awaited first, so the popup is closed only after
    /// navigation completes.
    /// </summary>
    public async Task Review()
    {
        _logger.LogUserJourneyEvent("DalroFenFileShareCompletedReviewClicked");

        await _navigator.NavigateToFileSharingHistory();
        await _eventFacade.PublishAsync(new CloseInAppNotificationPopup());
    }

    /// <summary>
    /// Received states take priority over the file count, so FilesReceivedFrom gives the
    /// received-from text even for one file. Any other state gives the single-file text when FileId
    /// is set, and the multiple-files text otherwise.
    /// </summary>
    private string GetBeginningOfHeader()
    {
        switch (NotificationState)
        {
            case MelranexDropInAppNotificationState.RejectedByMeFilesReceived:
            case MelranexDropInAppNotificationState.FilesReceivedFrom:
                return ReceivedFrom.GetEnumValue();
        }

        if (FileId != null)
        {
            return YouReceivedA.GetEnumValue();
        }

        return YouReceivedMultipleFiles.GetEnumValue();
    }

    /// <summary>
    /// Only the two received states get an ending, skipped or done; every other state leaves the
    /// ending empty.
    /// </summary>
    private string GetEndOfHeader()
    {
        switch (NotificationState)
        {
            case MelranexDropInAppNotificationState.RejectedByMeFilesReceived:
                return Skipped.GetEnumValue();
            case MelranexDropInAppNotificationState.FilesReceivedFrom:
                return Done.GetEnumValue();
            default:
                return "";
        }
    }
}
