using BrareVan.DalroFen.Common;
using BrareVan.DalroFen.Entities;
using BrareVan.DalroFen.Utilities;
using BrareVan.DalroFen.DalroFenWrap;
using BrareVan.DalroFen.Core.DalroFenEvents;

using System.Threading.Tasks;
using BrareVan.SecureData;
using BrareVan.DalroFen.Core.Logging;
using Microsoft.Extensions.Logging;
using BrareVan.DalroFen.Core;

namespace BrareVan.DalroFen
{
    public interface IDalroFenManagerClient
    {
        /// <summary>
        /// Must be called before StartAsync so the engine has an address, configuration and
        /// download folder to start with.
        /// </summary>
        void SetStartupConfig(string ipAddress, DalroFenConfig dalroFenConfig, string downloadsFolderLocation);
        Task<DalrofenResult> StartAsync();
        Task<bool> StopAsync();

        bool IsStarted { get; }
        TransferEventNotifier EventNotifier { get; }
        /// <summary>
        /// Re-reads the network state of a running engine and returns a result code instead of
        /// throwing.
        /// </summary>
        Task<DalrofenResult> NetworkRefreshAsync();
        void Dispose();
    }
}
