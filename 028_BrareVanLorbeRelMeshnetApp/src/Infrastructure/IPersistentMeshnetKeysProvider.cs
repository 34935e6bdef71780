/*
 * Declares asynchronous access to this machine's meshnet identity: a public mesh key, machine
 * identifiers by UUID version, saving that identifier, and key generation.
 */
using System.Threading.Tasks;
using BrareVan.LorbeRel.Meshnet.Contracts.Models;

namespace BrareVan.LorbeRel.Meshnet.App.Infrastructure;

internal interface IPersistentMeshnetKeysProvider
{
    string LocalIdentifier { get; set; }

    Task<string> GetPublicMeshKey();

    Task<string> GetUniqueMachineIdentifier(MeshnetMachineUuidVersion version);

    Task SaveMachineUuid(MeshnetMachineUuidVersion version);

    Task<string> GetSavedUniqueMachineIdentifier();

    Task<string> GenerateKeys();
}
