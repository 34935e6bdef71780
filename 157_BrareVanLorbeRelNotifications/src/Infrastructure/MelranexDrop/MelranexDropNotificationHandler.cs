using BrareVan.MelranexDrop.Common;
using BrareVan.MelranexDrop.Entities.Sessions;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Models.Meshnet;

namespace BrareVan.LorbeRel.Notifications.Infrastructure.MelranexDrop;

/// <summary>
/// Incoming transfers as notifications: those waiting for the user's answer, and those received or skipped.
/// </summary>
internal sealed class MelranexDropNotificationHandler(ITransfersEntities transfersEntities) : IMelranexDropNotificationHandler
{
    public Task<IEnumerable<MelranexDropNotification>> GetPendingTransferNotifications() => Notifications(
        s => s.Root.State == SessionNodeStatus.Pending, MelranexDropInAppNotificationState.FilesReceived, true);

    public Task<IEnumerable<MelranexDropNotification>> GetFinishedTransferNotifications() => Notifications(
        s => s.Root.State is SessionNodeStatus.Success or SessionNodeStatus.PartialSuccess or SessionNodeStatus.Rejected or SessionNodeStatus.TerminalRejected,
        null, false);

    private Task<IEnumerable<MelranexDropNotification>> Notifications(Func<Session, bool> condition, MelranexDropInAppNotificationState? state, bool incoming)
    {
        var sessions = transfersEntities.GetAllWhere(s => s.Direction == InOut.In && condition(s));
        return Task.FromResult(sessions.Select(s => ToNotification(s, state, incoming)));
    }

    private MelranexDropNotification ToNotification(Session session, MelranexDropInAppNotificationState? state, bool incoming)
    {
        var files = session.GetFiles().ToArray();
        return new MelranexDropNotification
        {
            Id = session.SessionId,
            MessageId = session.SessionId.ToString(),
            Transfer = session.SessionId,
            DeviceIp = session.Peer,
            DeviceDisplayName = session.Peer,
            FilesNames = files.Select(f => f.FileName).ToArray(),
            FilesIds = files.Select(f => f.Id).ToArray(),
            Size = files.Sum(f => f.Size),
            Created = session.CreatedTime,
            HasHistory = transfersEntities.GetPeerSessions(session.Peer).Length > 1,
            IsNotificationShown = session.IsNotificationShown,
            IsIncomingTransfer = incoming,
            NotificationState = state ?? (session.Root.State is SessionNodeStatus.Rejected or SessionNodeStatus.TerminalRejected
                ? MelranexDropInAppNotificationState.RejectedByMeFilesReceived
                : MelranexDropInAppNotificationState.FilesReceivedFrom),
        };
    }
}
