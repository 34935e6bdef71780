/*
 * Contract for turning meshnet on and off and reading its user and state; DisableMesh takes a
 * reason string and returns a MeshnetReturnStatus.
 */
using BrareVan.LorbeRel.Meshnet.Contracts.Models;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Meshnet.Contracts.Interfaces
{
    public interface IMeshnetService
    {
        Task<MeshnetTurnOnResult> TurnOnMeshnet();

        Task<MeshnetReturnStatus> DisableMesh(string reason);

        Task<MeshnetUser> CurrentMeshUser();

        Task<MeshnetState> GetMeshnetState();

        Task CleanupKeys();

        /// <summary>
        /// turnOnMelranexDrop defaults to false.
        /// </summary>
        Task SetAndTurnOnMelranexDrop(bool turnOnMelranexDrop = false);

        Task<bool> StartupNeedsToBeDelayed();

        Task<string[]> GetWindowsLoggedInUsers();
    }
}
