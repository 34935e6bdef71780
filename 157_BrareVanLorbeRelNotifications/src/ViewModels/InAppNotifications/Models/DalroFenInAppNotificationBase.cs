/*
 * Shared state for file-transfer in-app notifications, derived once in the constructor from the
 * notification data. A transfer counts as a single file only when exactly one file id is present.
 * Every other case, including a null or empty id list, is treated as multiple files, and
 * FileExtension, DisplayFileName and IsMultipleFiles all follow from that.
 */
using System.Linq;
using LorbeRel.Application.Extensions;
using LorbeRel.Core.Models.InAppNotifications;
using LorbeRel.Core.Models.Meshnet;
using static BrareVan.UI.Localization.Extensions.TranslationExtensions;
using static LorbeRel.Resources.TranslationKeys;

namespace BrareVan.LorbeRel.Notifications.ViewModels.InAppNotifications.Models;

public abstract class MelranexDropInAppNotificationBase : NotificationBase
{
    public MelranexDropInAppNotificationBase(MelranexDropNotification notificationData)
        : base(notificationData)
    {
        FullFileName = notificationData.FilesNames?.FirstOrDefault() ?? string.Empty;

        DeviceDisplayName = notificationData.DeviceDisplayName;
        // The comparison is false for a null array as well, so FileId stays null in that case.
        if (notificationData.FilesIds?.Length == 1)
        {
            FileId = notificationData.FilesIds[0];
        }

        Size = notificationData.Size;

        // FileId has to be set before these two lines. For example, one id with the name
        // report.pdf gives the name's extension and its base name through the safe helpers, while
        // two ids give an empty extension and the multiple-files title.
        FileExtension = FileId == null ? string.Empty : FullFileName.ToExtensionSafe();
        DisplayFileName = FileId == null ? MultipleFilesTitle.GetEnumValue() : FullFileName.ToFileNameWithoutExtensionSafe();

        CreationTime = notificationData.Created;
        IsNotificationShown = State == InAppNotificationState.Shown;
        Id = notificationData.Id;
        DeviceIp = notificationData.DeviceIp;
        TransferId = notificationData.Transfer;
    }

    public string FileExtension { get; }

    public string FullFileName { get; }

    public string DisplayFileName { get; }

    public long Size { get; }

    public string DeviceIp { get; }

    public string? FileId { get; }

    public string DeviceDisplayName { get; }

    public bool IsMultipleFiles => FileId == null;
}
