using DraviRel.MelranexDrop.Client.Core.MelranexDropEvents;
using BrareVan.MelranexDrop.Utilities;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using DraviRel.MelranexDrop.Client.Core.Errors;
using Exception = DraviRel.MelranexDrop.Client.Core.Errors.Exception;

#nullable enable

namespace DraviRel.MelranexDrop.Client.MelranexDropWrap;

internal interface IMelranexDropManagerService
{
    /// <summary>
    /// Receives raw native events; it is invoked with the events the wrapper receives.
    /// </summary>
    public Action<uniffi.dalrofen.Event> OnEvent { get; set; }

    /// <summary>
    /// Log event
    /// </summary>
    Action<LogEvent> OnLog { get; set; }

    /// <summary>
    /// Returns true if MelranexRop is started
    /// </summary>
    bool IsStarted { get; }

    Task<NorddropResult> StartAsync(string listeningAddress, MelranexDropConfigJson melranexDropConfig);

    Task<bool> StopAsync();

    /// <summary>
    /// Stop norddrop services if started and cleanup resource used by MelranexDropWrapper
    /// </summary>
    bool Dispose();


    /// <summary>
    /// Downloads one file of a session into destPath.
    /// </summary>
    Task<bool> DownloadAsync(Guid sessionId, string fileId, string destPath);


    /// <summary>
    /// Get transfer status collecion for selected date
    /// </summary>
    Task<uniffi.dalrofen.TransferInfo[]> GetTransfersSinceAsync(DateTime time);

    /// <summary>
    /// New drop of files to selected peer
    /// </summary>
    Task<Guid> NewTransferAsync(string peer, FilePath[] fullFileNames);


    /// <summary>
    /// Reject file download or upload.
    /// </summary>
    Task<NorddropResult> RejectFileAsync(Guid transferId, string fileId);

    /// <summary>
    /// Remove file from transfer.
    /// </summary>
    Task<NorddropResult> RemoveTransferFileAsync(Guid transferId, string fileId);

    /// <summary>
    /// Clear all finished transfers with give transfer if
    /// </summary>
    Task<NorddropResult> PurgeTransfersAsync(Guid[] transferIDs);

    /// <summary>
    /// Refreshes the network; the result is returned as a NorddropResult.
    /// </summary>
    Task<NorddropResult> NetworkRefreshAsync();

    Task<bool> FinalizeTransferAsync(Guid sessionId);

    Task<string> GetVersionAsync();
}
