/*
 * Declares the internal wrapper over the native library. Native events and log lines come out
 * through the settable OnEvent and OnLog callbacks, and every operation is asynchronous. Transfers
 * are identified by Guid and times by DateTime, while the native IDalroFen interface uses string
 * ids and long values.
 */
using System;
using System.Threading.Tasks;

using BrareVan.MelranexDrop.Utilities;
using BrareVan.MelranexDrop.Core.MelranexDropEvents;

namespace BrareVan.MelranexDrop.MelranexDropWrap
{
    internal interface IMelranexDropManagerService
    {
        /// <summary>
        /// A single settable delegate, so assigning it replaces any previous handler instead of
        /// adding one.
        /// </summary>
        Action<uniffi.dalrofen.Event> OnEvent { set; get; }
        Action<LogEvent> OnLog { set; get; }

        bool IsStarted { get; }

        Task<DalrofenResult> StartAsync(string listeningAddress, MelranexDropConfig dalroFenConfig);
        Task<bool> StopAsync();
        Task<bool> DownloadAsync(Guid sessionId, string fileId, string destPath);
        /// <summary>
        /// Takes a DateTime, whereas the native TransfersSince takes a long.
        /// </summary>
        Task<uniffi.dalrofen.TransferInfo[]> GetTransfersSinceAsync(DateTime time);
        Task<Guid> NewTransferAsync(string peer, FilePath[] fullFileNames);
        Task<DalrofenResult> RejectFileAsync(Guid transferId, string fileId);
        Task<DalrofenResult> RemoveTransferFileAsync(Guid transferId, string fileId);
        Task<DalrofenResult> PurgeTransfersAsync(Guid[] transferIDs);
        Task<DalrofenResult> NetworkRefreshAsync();
        void Dispose();
    }
}
