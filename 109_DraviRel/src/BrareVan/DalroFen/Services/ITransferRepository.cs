/*
 * Declares the internal store of transfer sessions that is kept up to date by transfer events.
 * Start and Stop bracket its lifetime, Find and GetAll read the sessions it holds, and each On
 * method takes one kind of event and applies it. Several different outcomes, namely file
 * downloaded, uploaded, failed or rejected and the whole transfer failing, all arrive as the same
 * TransferFinishedEvent type. They are told apart only by which method receives them.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Collections.Concurrent;

using BrareVan.DalroFen.Utilities;
using BrareVan.DalroFen.Entities;
using BrareVan.DalroFen.Transfers;
using BrareVan.DalroFen.DalroFenWrap;
using BrareVan.DalroFen.Core.DalroFenEvents;
using BrareVan.DalroFen.Entities.Sessions;
using BrareVan.DalroFen.Core.Logging;
using Microsoft.Extensions.Logging;

namespace BrareVan.DalroFen.Services
{
    internal interface ITransferRepository
    {      
        Task Start();
        Task Stop();
        /// <summary>
        /// Returns a nullable Session, so callers must handle an id with no matching session.
        /// </summary>
        Session? Find(Guid id);
        IEnumerable<Session> GetAll();

        void OnRequested(TransferRequestedEvent @event);
        void OnQueued(TransferQueuedEvent @event);
        void OnThrottled(TransferThrottledEvent @event);
        void OnStarted(TransferStartedEvent @event);
        void OnProgress(TransferProgressEvent @event);
        void OnPaused(TransferPausedEvent @event);
        void OnFinished(TransferFinishedEvent @event);
        void OnRemoved(TransferRemovedEvent @event);
        /// <summary>
        /// These five methods, together with OnFinished, share TransferFinishedEvent; the method
        /// chosen, not the parameter type, carries the outcome.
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
}
