/*
 * Defines a store of transfer sessions that can be started and stopped, looked up by id or listed
 * in full. It is updated through one handler per transfer, file and checksum event. Several
 * handlers take the same TransferFinishedEvent type: downloaded, uploaded, file failed, transfer
 * failed and file rejected. Because the event type alone does not pick the handler, the caller
 * must choose which one to invoke.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BrareVan.MelranexDrop.Core.Logging;
using BrareVan.MelranexDrop.Core;
using BrareVan.MelranexDrop.Core.MelranexDropEvents;
using BrareVan.MelranexDrop.Entities;
using BrareVan.MelranexDrop.Entities.Sessions;
using BrareVan.MelranexDrop.MelranexDropWrap;
using BrareVan.MelranexDrop.Core.MelranexDropEvents;

namespace BrareVan.MelranexDrop.Services;

internal interface ITransferRepository
{
    Task Start();
    Task Stop();
    /// <summary>
    /// The nullable return means an unknown id yields null rather than an exception.
    /// </summary>
    Session? Find(Guid id);

    IEnumerable<Session> GetAll();

    void OnInitiated(TransferInitiatedEvent @event);

    void OnRequested(TransferRequestedEvent @event);
    void OnQueued(TransferQueuedEvent @event);

    void OnThrottled(TransferThrottledEvent @event);

    void OnStarted(TransferStartedEvent @event);
    void OnProgress(TransferProgressEvent @event);

    void OnPaused(TransferPausedEvent @event);

    void OnFinished(TransferFinishedEvent @event);

    void OnRemoved(TransferRemovedEvent @event);

    /// <summary>
    /// This handler and the other file-level handlers below share TransferFinishedEvent with
    /// OnFinished, so each must read the event's own data to tell the cases apart.
    /// </summary>
    void OnFileDownloaded(TransferFinishedEvent @event);

    void OnFileUploaded(TransferFinishedEvent @event);

    void OnFileFailed(TransferFinishedEvent @event);

    void OnVerifyChecksumFinished(VerifyChecksumFinishedEvent @event);

    void OnVerifyChecksumProgress(VerifyChecksumProgressEvent @event);

    void OnVerifyChecksumStarted(VerifyChecksumStartedEvent @event);

    void OnFinalizeChecksumFinished(FinalizeChecksumFinishedEvent @event);

    void OnFinalizeChecksumProgress(FinalizeChecksumProgressEvent @event);

    void OnFinalizeChecksumStarted(FinalizeChecksumStartedEvent @event);

    void OnTransferFailed(TransferFinishedEvent @event);

    void OnFilePending(FilePendingEvent @event);

    void OnFileRejected(TransferFinishedEvent @event);
}
