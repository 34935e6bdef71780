using System;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Notifications.Contracts;

namespace LorbeRel.Core.Models.Meshnet
{
    internal enum MelranexDropInAppNotificationState
    {
        Pending,
        Expanded,
        Dismissed
    }

    /// <summary>
    /// A file transfer from a mesh peer as an in-app notification: pending while incoming,
    /// finished otherwise.
    /// </summary>
    internal class MelranexDropNotification : InAppNotificationData
    {
        public MelranexDropNotification(
            Guid transfer,
            string magicDns,
            string deviceIp,
            long size,
            string[] filesNames,
            string[] filesIds,
            bool hasHistory,
            DateTime created,
            bool isIncomingTransfer,
            bool isNotificationShown,
            MelranexDropInAppNotificationState notificationState,
            string deviceDisplayName)
        {
            Transfer = transfer;
            MagicDns = magicDns;
            DeviceIp = deviceIp;
            Size = size;
            FilesNames = filesNames;
            FilesIds = filesIds;
            HasHistory = hasHistory;
            Created = created;
            IsIncomingTransfer = isIncomingTransfer;
            IsNotificationShown = isNotificationShown;
            NotificationState = notificationState;
            DeviceDisplayName = deviceDisplayName;
        }

        public Guid Transfer { get; }
        public string MagicDns { get; }
        public string DeviceIp { get; }
        public long Size { get; }
        public string[] FilesNames { get; }
        public string[] FilesIds { get; }
        public bool HasHistory { get; }
        public bool IsIncomingTransfer { get; }
        public bool IsNotificationShown { get; }
        public MelranexDropInAppNotificationState NotificationState { get; }
        public string DeviceDisplayName { get; }
    }

    internal record MelranexDropInAppNotificationPreviewRequestedMessage(MelranexDropNotification Notification) : Interfaces.Messaging.IUiEvent;
}

namespace BrareVan.LorbeRel.Meshnet.App.Handlers
{
    using global::LorbeRel.Core.Models.Meshnet;

    /// <summary>The transfer notifications the notification center lists.</summary>
    internal interface IMelranexDropNotificationHandler
    {
        Task<MelranexDropNotification[]> GetPendingTransferNotifications();

        Task<MelranexDropNotification[]> GetFinishedTransferNotifications();
    }
}

namespace LorbeRel.Core.Interfaces.ToastNotifications
{
    /// <summary>Priorities passed with a toast: how long it stays in the action center.</summary>
    internal static class ToastNotificationExpirationConfig
    {
        public const int Short = 0;
    }
}
