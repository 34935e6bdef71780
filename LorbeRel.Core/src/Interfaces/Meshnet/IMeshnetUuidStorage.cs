namespace LorbeRel.Core.Interfaces.Meshnet;

public interface IMeshnetUuidStorage
{
    string? GetMachineUuid();

    void Save(string key);

    void DeleteUuid();
}
