/*
 * Contract for reading, saving and deleting the stored machine UUID.
 */
namespace BrareVan.LorbeRel.Meshnet.Service.Storage.Interfaces;

public interface IMeshnetUuidStorage
{
    string GetMachineUuid();

    void Save(string uuid);

    void DeleteUuid();
}
