/*
 * Contract for starting, stopping and synchronizing meshnet state.
 */
using BrareVan.LorbeRel.Meshnet.Contracts.Models;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Meshnet.Contracts.Interfaces
{
    public interface IMeshnetStateController
    {
        Task Start(bool userRequested = false, string analyticFromReference = "");

        /// <summary>
        /// reason is required, while userRequested and forceStop default to false; Synchronize also
        /// takes forceStop.
        /// </summary>
        Task Stop(string reason, bool userRequested = false, bool forceStop = false);

        Task Synchronize(bool forceStop = false);

        Task<MeshnetState> GetMeshnetState();

        Task ShowMultiWindowsUsersPopUpIfNeeded();
    }
}
