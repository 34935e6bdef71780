/*
 * Contract for getting a machine UUID by version, saving or deleting it, and reading the saved
 * identifier.
 */
using System.Threading.Tasks;
using BrareVan.LorbeRel.Meshnet.Contracts.Models;

namespace BrareVan.LorbeRel.Meshnet.Service;

public interface IMeshnetMachineUuidProvider
{
    Task<string> GetMachineUuid(MeshnetMachineUuidVersion version);

    void DeleteUuid();

    void SaveMachineUuid(MeshnetMachineUuidVersion version);

    Task<string> GetSavedUniqueMachineIdentifier();
}
