/*
 * Display model for a finished file transfer notification. It copies device, file, size, state,
 * header parts and the shown flag from the wrapped notification once, at construction. The two
 * header parts are the only properties that raise change notifications. Opening the file location
 * and reviewing are passed through to the notification and awaited.
 */
using BrareVan.LorbeRel.Notifications.ViewModels.InAppNotifications.Models;

namespace BrareVan.LorbeRel.Notifications.ViewModels.InAppNotifications.PreviewNotifications;

using Caliburn.Micro;
using global::LorbeRel.Core.Enums;
using global::LorbeRel.Resources;
using System.ComponentModel;
using System.Threading.Tasks;

public class MelranexDropInAppNotificationTransferFinishedPreviewViewModel : PropertyChangedBase
{
    private readonly MelranexDropInAppNotificationFinished _melranexDropInAppNotification;

    private string _beginningOfNotificationHeader = string.Empty;
    private string _endingOfNotificationHeader = string.Empty;

    public MelranexDropInAppNotificationTransferFinishedPreviewViewModel(MelranexDropInAppNotificationFinished melranexNotification)
    {
        _melranexDropInAppNotification = melranexNotification;

        DeviceDisplayName = _melranexDropInAppNotification.DeviceDisplayName;
        // A null FileId marks a transfer of several files, the same rule the pending preview uses.
        IsMultipleFiles = _melranexDropInAppNotification.FileId == null;

        Size = _melranexDropInAppNotification.Size;
        FileExtension = _melranexDropInAppNotification.FileExtension;
        DisplayFileName = _melranexDropInAppNotification.DisplayFileName;
        FullFileName = _melranexDropInAppNotification.FullFileName;
        NotificationState = _melranexDropInAppNotification.NotificationState;
        // Both header fields start empty, so assigning non-empty text here raises one change
        // notification for each.
        BeginningOfNotificationHeader = _melranexDropInAppNotification.BeginningOfNotificationHeader;
        EndingOfNotificationHeader = _melranexDropInAppNotification.EndingOfNotificationHeader;
        // A copy taken at construction that is not refreshed later.
        IsNotificationShown = _melranexDropInAppNotification.IsNotificationShown;
    }

    public string FileExtension { get; }

    public string DisplayFileName { get; }

    public long Size { get; }

    public bool IsMultipleFiles { get; }

    public string FullFileName { get; }

    public MelranexDropInAppNotificationState NotificationState { get; }

    public string BeginningOfNotificationHeader
    {
        get => _beginningOfNotificationHeader;
        set
        {
            // string.Equals with two strings compares ordinally, so only an exact text change
            // raises the event.
            if (string.Equals(_beginningOfNotificationHeader, value))
            {
                return;
            }

            _beginningOfNotificationHeader = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(BeginningOfNotificationHeader)));
        }
    }

    public string EndingOfNotificationHeader
    {
        get => _endingOfNotificationHeader;
        set
        {
            if (string.Equals(_endingOfNotificationHeader, value))
            {
                return;
            }

            _endingOfNotificationHeader = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(EndingOfNotificationHeader)));
        }
    }

    public bool IsNotificationShown { get; }

    public string DeviceDisplayName { get; }

    public Task ChangeStateToShown()
    {
        return Task.CompletedTask;
    }

    /// <summary>
    /// Awaits the notification's own handling, so its exceptions reach the caller.
    /// </summary>
    public async Task OpenFileLocation()
    {
        await _melranexDropInAppNotification.OpenFileLocation();
    }

    public async Task Review()
    {
        await _melranexDropInAppNotification.Review();
    }
}
