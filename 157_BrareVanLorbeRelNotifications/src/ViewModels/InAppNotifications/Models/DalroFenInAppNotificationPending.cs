/*
 * View model for an incoming transfer that is waiting for the user's decision. Accepting either
 * accepts a single file directly or, for several files, closes the popup and opens a preview of
 * them. Cancelling publishes a cancel followed by a transfer change for the same transfer id.
 */
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using static BrareVan.UI.Localization.Extensions.TranslationExtensions;
using LorbeRel.Application.ViewModels.FileSharing.Messages;
using LorbeRel.Core.Messages.FileSharing;
using LorbeRel.Core.Messages.Header;
using LorbeRel.Core.Messages.InAppNotifications;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Core.Models.Meshnet;
using static LorbeRel.Resources.TranslationKeys;

namespace BrareVan.LorbeRel.Notifications.ViewModels.InAppNotifications.Models;

public class MelranexDropInAppNotificationPending : MelranexDropInAppNotificationBase
{
    private readonly IEventFacade _eventFacade;
    private readonly string _deviceIp;

    public MelranexDropInAppNotificationPending(
        IEventFacade eventFacade,
        MelranexDropNotification notificationData)
        : base(notificationData)
    {
        _eventFacade = eventFacade;
        _deviceIp = notificationData.DeviceIp;
        HasAnyHistory = notificationData.HasHistory;
        NotificationData = notificationData;
        IsNotificationShown = notificationData.IsNotificationShown;
        // The prompt text is chosen by file count: a null FileId selects the list-of-files
        // wording.
        TranslationSingleOrMultipleFiles = FileId == null ? ListOfFilesWants.GetEnumValue() : YouHaveReceived.GetEnumValue();
    }

    public bool HasAnyHistory { get; }

    public string TranslationSingleOrMultipleFiles { get; }

    /// <summary>
    /// The always-accept permission for the device IP is published before either branch runs, so it
    /// is sent even when the multi-file branch only opens the preview.
    /// </summary>
    public async Task AcceptOrReviewTransfer(bool alwaysAcceptFiles)
    {
        if (alwaysAcceptFiles)
        {
            await _eventFacade.PublishAsync(new MeshnetAllowAlwaysAcceptFilesMessage(_deviceIp));
        }

        if (FileId is not null)
        {
            await _eventFacade.PublishAsync(new DalroFenAcceptFileTransfer(TransferId, FileId));
            await _eventFacade.PublishAsync(new FileTransferChange(TransferId));
        }
        else
        {
            await _eventFacade.PublishAsync(new CloseInAppNotificationPopup());
            await _eventFacade.PublishAsync(new FileSharingPreviewFiles(_deviceIp, DeviceDisplayName));
        }
    }

    /// <summary>
    /// The change message follows the cancel, so listeners refresh only after the cancel has been
    /// published.
    /// </summary>
    public async Task CancelTransfer()
    {
        await _eventFacade.PublishAsync(new DalroFenCancelTransfer(TransferId));
        await _eventFacade.PublishAsync(new FileTransferChange(TransferId));
    }
}
