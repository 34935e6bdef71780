using System;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.MelranexDrop;

namespace BrareVan.LorbeRel.Meshnet.App.UIServices.MelranexDrop;

/// <summary>
/// Helper which controls MelranexDrop service.
/// </summary>
internal interface IMelranexDropServiceApp
{
    /// <summary>
    /// Starts DalroFen service.
    /// </summary>
    /// <param name="token">Token for cancellation notification.</param>
    Task Start(CancellationToken token = default);

    /// <summary>
    /// Stops currently running DalroFen service.
    /// </summary>
    Task Stop();

    /// <summary>
    /// Sends file in multiple threads/async
    /// </summary>
    /// <param name="deviceIp">Device ip</param>
    /// <param name="selectedItems">Items (files and dirs) to send</param>
    /// <returns>Transfer id</returns>
    Task<Guid?> SendFiles(string deviceIp, string[] selectedItems);

    /// <summary>
    /// Accepts transfers that we requested to be sent to us.
    /// </summary>
    /// <param name="transfers">Transfers to accept (session id and destination folder)</param>
    Task AcceptTransfers(AcceptTransferInfo[] transfers);

    /// <summary>
    /// Declines transfers that we requested to be sent to us.
    /// </summary>
    /// <param name="transfers">Session ids to decline</param>
    Task DeclineTransfers(Guid[] transfers);

    /// <summary>
    /// Cancels file transfer for specified <paramref name="sessionId"/> and <paramref name="fileId"/>.
    /// </summary>
    /// <param name="sessionId">Unique transfer id</param>
    /// <param name="fileId">File/folder/folders file that is currently transferred</param>
    Task CancelFile(Guid sessionId, string fileId);

    /// <summary>
    /// Cancels session for specified <paramref name="sessionId"/>.
    /// </summary>
    /// <param name="sessionId">Unique transfer id</param>
    Task CancelTransfer(Guid sessionId);

    /// <summary>
    /// Removes transfer with <paramref name="sessionId"/>.
    /// </summary>
    /// <param name="sessionId">Transfer id</param>
    Task RemoveTransfer(Guid sessionId);

    /// <summary>
    /// Removes unused file <paramref name="fileId"/> from <paramref name="sessionId"/> transfer.
    /// </summary>
    /// <param name="sessionId">Transfer id</param>
    /// <param name="fileId">File id in transfer</param>
    Task RemoveTransferFile(Guid sessionId, string fileId);

    /// <summary>
    /// Removes transfers with <paramref name="transfers"/> ids.
    /// </summary>
    /// <param name="transfers">Transfer ids</param>
    Task RemoveTransfers(Guid[] transfers);

    /// <summary>
    /// Sets DalroFen listening port to be stored in registry for it to be possible to read on service startup.
    /// </summary>
    Task SetMelranexDropStartupConfig();
}

/// <summary>
/// None is first, so the default value means no error.
/// </summary>
internal enum SendError
{
    None,

    /// <summary>
    /// Empty folders are reported as an error, so they are not sent.
    /// </summary>
    FolderIsEmpty,

    FolderIsSymlink,

    FileIsSymlink,

    PathNotFound
}
