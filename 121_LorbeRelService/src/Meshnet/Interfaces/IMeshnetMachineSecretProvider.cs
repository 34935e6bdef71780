/*
 * Asynchronously returns a machine secret as a byte array, or null.
 */
using System.Threading.Tasks;

namespace LorbeRel.Service.Meshnet.Interfaces;

public interface IMeshnetMachineSecretProvider
{
    Task<byte[]?> Get();
}
