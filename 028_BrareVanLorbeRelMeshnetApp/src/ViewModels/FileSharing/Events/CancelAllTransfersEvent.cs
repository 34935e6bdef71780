using System;
using BrareVan.Communication.InProcess;
using BrareVan.MelranexDrop.Entities.Sessions;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing.Events;

/// <summary>
/// Event raised when all active file transfers must be cancelled
/// </summary>
internal readonly struct CancelAllTransfersEvent : IBaseEvent
{
    /// <summary>
    /// Direction and peer identify which transfers are cancelled.
    /// </summary>
    public CancelAllTransfersEvent(InOut direction, string peer)
    {
        Direction = direction;
        Peer = peer;
    }

    public InOut Direction { get; }

    public string Peer { get; }
}

/// <summary>
/// Event raised when download package is declined
/// </summary>
internal readonly struct DeclineAllPendingDownloadsEvent : IBaseEvent
{
    /// <summary>
    /// Identifies by session id the download package whose pending items are declined.
    /// </summary>
    public DeclineAllPendingDownloadsEvent(Guid sessionId)
    {
        SessionId = sessionId;
    }

    public Guid SessionId { get; }
}

/// <summary>
/// A global event that is issued when a file transfer is being / has been / will be in pause / paused
/// </summary>
internal readonly struct FileSharePausedEvent : global::LorbeRel.Core.Interfaces.Messaging.IBaseEvent, IBaseEvent
{
    /// <param name="transferPaused">Melranex drop transfer paused event</param>
    /// <param name="session">MelranexDrop session</param>
    /// <param name="updateTime">Time of file download/upload update</param>
    public FileSharePausedEvent(
        MelranexDrop.Core.MelranexDropEvents.TransferPausedEvent transferPaused,
        Session session,
        DateTime updateTime)
    {
        TransferPaused = transferPaused;
        Session = session;
        UpdateTime = updateTime;
    }

    /// <summary>
    /// Keeps the raw drop event next to the session snapshot taken when the pause happened.
    /// </summary>
    public MelranexDrop.Core.MelranexDropEvents.TransferPausedEvent TransferPaused { get; }

    public Session Session { get; }

    public DateTime UpdateTime { get; }
}

/// <summary>
/// A global event that is issued when a file transfer is being / has been / will be queued
/// </summary>
internal readonly struct FileShareQueuedEvent : global::LorbeRel.Core.Interfaces.Messaging.IBaseEvent, IBaseEvent
{
    /// <param name="session">MelranexDrop session</param>
    public FileShareQueuedEvent(Session session)
    {
        Session = session;
    }

    public Session Session { get; }
}

/// <summary>
/// A global event that is issued when a file/session has been removed or destroyed
/// </summary>
/// <param name="sessionId">Deleted session id</param>
internal readonly struct FileShareRemovedEvent : IBaseEvent
{
    /// <summary>
    /// Session-wide removal: FileId stays null.
    /// </summary>
    public FileShareRemovedEvent(in Guid sessionId)
    {
        FileId = null;
        SessionId = sessionId;
    }

    /// <summary>
    /// Removal of one file inside a session; the session id is set by the other constructor first.
    /// </summary>
    public FileShareRemovedEvent(in Guid sessionId, string fileId) : this(in sessionId)
    {
        FileId = fileId;
    }

    public Guid SessionId { get; }

    public string? FileId { get; }
}

/// <summary>
/// A global event that is issued when a file transfer is being / has been / will be started
/// </summary>
internal readonly struct FileShareStartedEvent : IBaseEvent
{
    /// <param name="transferStarted">Melranex drop transfer started event</param>
    /// <param name="session">MelranexDrop session</param>
    /// <param name="updateTime">Time of file download/upload update</param>
    public FileShareStartedEvent(
        MelranexDrop.Core.MelranexDropEvents.TransferStartedEvent transferStarted,
        Session session,
        DateTime updateTime)
    {
        TransferStarted = transferStarted;
        Session = session;
        UpdateTime = updateTime;
    }

    /// <summary>
    /// Keeps the raw drop event next to the session snapshot and the update time.
    /// </summary>
    public MelranexDrop.Core.MelranexDropEvents.TransferStartedEvent TransferStarted { get; }

    public Session Session { get; }

    public DateTime UpdateTime { get; }
}
