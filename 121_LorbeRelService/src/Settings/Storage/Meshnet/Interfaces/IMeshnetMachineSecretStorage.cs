/*
 * Asynchronously reads a stored byte-array secret, which may be null, and saves a new one.
 */
using System.Threading.Tasks;

namespace LorbeRel.Service.Settings.Storage.Meshnet.Interfaces;

public interface IMeshnetMachineSecretStorage
{
    Task<byte[]?> Get();
    Task Save(byte[] key);
}
