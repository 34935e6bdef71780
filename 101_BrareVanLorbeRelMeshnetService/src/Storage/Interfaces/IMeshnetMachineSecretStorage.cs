/*
 * Contract for asynchronously reading and saving the machine secret bytes.
 */
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Meshnet.Service.Storage.Interfaces;

public interface IMeshnetMachineSecretStorage
{
    Task<byte[]> Get();

    Task Save(byte[] key);
}
