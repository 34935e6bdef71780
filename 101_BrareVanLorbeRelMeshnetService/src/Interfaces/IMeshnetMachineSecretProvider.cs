/*
 * Contract that asynchronously supplies the machine secret as bytes.
 */
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Meshnet.Service.Interfaces;

public interface IMeshnetMachineSecretProvider
{
    Task<byte[]> Get();
}
