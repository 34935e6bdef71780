/*
 * Read-only display snapshot of a pending file transfer notification. Every value is copied once
 * in the constructor, and the properties never change afterwards. Accepting, reviewing and
 * cancelling are passed through to the wrapped notification and awaited.
 */
using BrareVan.LorbeRel.Notifications.ViewModels.InAppNotifications.Models;

namespace BrareVan.LorbeRel.Notifications.ViewModels.InAppNotifications.PreviewNotifications;

using Caliburn.Micro;
using BrareVan.UI.Localization.Extensions;
using global::LorbeRel.Resources;
using System;
using System.Threading.Tasks;

public class MelranexDropInAppNotificationPreviewViewModel : PropertyChangedBase
{
    private readonly MelranexDropInAppNotificationPending _melranexDropInAppNotification;

    public MelranexDropInAppNotificationPreviewViewModel(MelranexDropInAppNotificationPending melranexNotification)
    {
        _melranexDropInAppNotification = melranexNotification;

        // A null FileId means several files. That choice also selects the single-file or
        // multiple-files caption below.
        IsMultipleFiles = _melranexDropInAppNotification.FileId == null;

        Size = _melranexDropInAppNotification.Size;
        FileExtension = _melranexDropInAppNotification.FileExtension;
        FullFileName = _melranexDropInAppNotification.FullFileName;
        DisplayFileName = _melranexDropInAppNotification.DisplayFileName;
        TranslationSingleOrMultipleFiles = IsMultipleFiles
            ? TranslationKeys.FileTransfer_MultipleFiles.GetEnumValue()
            : TranslationKeys.FileTransfer_SingleFile.GetEnumValue();
        DeviceDisplayName = _melranexDropInAppNotification.DeviceDisplayName;
        HasAnyHistory = _melranexDropInAppNotification.HasAnyHistory;
        CreatedTime = melranexNotification.CreationTime;
    }

    public string TranslationSingleOrMultipleFiles { get;}

    public string FileExtension { get; }

    public string FullFileName { get; }

    public string DisplayFileName { get; }

    public long Size { get; }

    public bool IsMultipleFiles { get; }

    public bool HasAnyHistory { get; }

    public DateTime CreatedTime { get; }

    public string DeviceDisplayName { get; }

    public Task ChangeStateToShown()
    {
        return Task.CompletedTask;
    }

    /// <summary>
    /// Passes the flag through unchanged and awaits the notification's own accept-or-review
    /// handling.
    /// </summary>
    public async Task AcceptOrReviewTransfer(bool alwaysAcceptFiles)
    {
        await _melranexDropInAppNotification.AcceptOrReviewTransfer(alwaysAcceptFiles);
    }

    public async Task CancelTransfer()
    {
        await _melranexDropInAppNotification.CancelTransfer();
    }
}
