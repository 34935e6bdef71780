using System;
using BrareVan.Communication.InProcess;
using BrareVan.MelranexDrop.Core.MelranexDropEvents;
using BrareVan.MelranexDrop.Entities.Sessions;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing.Events;

/// <summary>A peer offers this device a transfer that waits for the user.</summary>
internal readonly struct FileShareRequestedEvent : IBaseEvent
{
    public FileShareRequestedEvent(Session transferSession, DateTime updateTime)
    {
        TransferSession = transferSession;
        UpdateTime = updateTime;
    }

    public Session TransferSession { get; }

    public DateTime UpdateTime { get; }
}

internal readonly struct FileShareProgressEvent : IBaseEvent
{
    public FileShareProgressEvent(TransferProgressEvent transferProgress, Session session, DateTime updateTime)
    {
        TransferProgress = transferProgress;
        Session = session;
        UpdateTime = updateTime;
    }

    public TransferProgressEvent TransferProgress { get; }

    public Session Session { get; }

    public DateTime UpdateTime { get; }
}

/// <summary>A transfer or one of its files finished; the session is null when it is gone.</summary>
internal readonly struct FileShareFinishedEvent : IBaseEvent
{
    public FileShareFinishedEvent(TransferFinishedEvent transferFinished, Session? session, DateTime updateTime)
    {
        TransferFinished = transferFinished;
        Session = session;
        UpdateTime = updateTime;
    }

    public TransferFinishedEvent TransferFinished { get; }

    public Session? Session { get; }

    public DateTime UpdateTime { get; }
}

internal readonly struct MelranexDropStarted : IBaseEvent;

internal readonly struct MelranexDropStopped : IBaseEvent;

internal readonly struct MelranexDropNotRunning : IBaseEvent;
