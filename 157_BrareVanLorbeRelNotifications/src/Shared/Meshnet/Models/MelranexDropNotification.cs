using LorbeRel.Core.Enums;
using BrareVan.LorbeRel.Notifications.Contracts;

namespace LorbeRel.Core.Models.Meshnet;

/// <summary>
/// A file transfer from a mesh peer as an in-app notification: pending while incoming, finished otherwise.
/// </summary>
public class MelranexDropNotification : InAppNotificationData
{
    public Guid Transfer { get; set; }
    public string DeviceIp { get; set; } = string.Empty;
    public string DeviceDisplayName { get; set; } = string.Empty;
    public string[]? FilesNames { get; set; }
    public string[]? FilesIds { get; set; }
    public long Size { get; set; }
    public bool HasHistory { get; set; }
    public bool IsNotificationShown { get; set; }
    public bool IsIncomingTransfer { get; set; }
    public MelranexDropInAppNotificationState NotificationState { get; set; }
}
