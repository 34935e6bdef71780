using LorbeRel.Core.Models.Meshnet;

namespace LorbeRel.Core.Interfaces.Meshnet;

public interface IMeshnetMachineUuidProvider
{
    Task<string?> GetSavedUniqueMachineIdentifier();

    Task<string?> GetMachineUuid(MeshnetMachineUuidVersion version);

    void DeleteUuid();

    void SaveMachineUuid(MeshnetMachineUuidVersion version);
}
