/*
 * Declares the public control surface: a setter for startup config (listening IP, config,
 * downloads folder), async start, stop and network refresh, a started flag, and the
 * TransferEventNotifier, which the module registers as a single shared instance.
 */
using BrareVan.MelranexDrop.Common;
using BrareVan.MelranexDrop.Entities;
using BrareVan.MelranexDrop.Utilities;
using BrareVan.MelranexDrop.MelranexDropWrap;
using BrareVan.MelranexDrop.Core.MelranexDropEvents;

using System.Threading.Tasks;
using BrareVan.SecureData;
using BrareVan.MelranexDrop.Core.Logging;
using Microsoft.Extensions.Logging;
using BrareVan.MelranexDrop.Core;

namespace BrareVan.MelranexDrop
{
    public interface IMelranexDropManagerClient
    {
        void SetStartupConfig(string ipAddress, MelranexDropConfig dalroFenConfig, string downloadsFolderLocation);
        Task<DalrofenResult> StartAsync();
        Task<bool> StopAsync();

        bool IsStarted { get; }
        TransferEventNotifier EventNotifier { get; }
        Task<DalrofenResult> NetworkRefreshAsync();
        /// <summary>
        /// The interface does not extend IDisposable, so code holding only this interface type must
        /// call Dispose explicitly.
        /// </summary>
        void Dispose();
    }
}
