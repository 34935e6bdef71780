using BrareVan.MelranexDrop.Core.MelranexDropEvents;
using BrareVan.MelranexDrop.Entities.Sessions;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Application.ViewModels.FileSharing.Events;

public record MelranexDropStarted : IUiEvent;

public record MelranexDropStopped : IUiEvent;

public record FileShareRequestedEvent(Session Session, DateTime Time) : IUiEvent;

public record FileShareProgressEvent(TransferProgressEvent TransferProgress, Session Session, DateTime Time) : IUiEvent;

public record FileShareFinishedEvent(TransferFinishedEvent TransferFinished, Session? Session, DateTime Time) : IUiEvent;
