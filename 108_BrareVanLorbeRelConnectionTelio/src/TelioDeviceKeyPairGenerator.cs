/*
 * Produces meshnet key pairs by delegating to the injected Telio base. ConfigureAwait(false) keeps
 * the continuation off any captured synchronization context.
 */
namespace BrareVan.LorbeRel.Connection.Telio;

using LegacyConnection.Common.Meshnet.Models;
using LegacyConnection.Contracts.Interfaces;
using Management.Interfaces;
using System.Threading.Tasks;

public class TelioDeviceKeyPairGenerator : IDeviceKeyPairGenerator
{
    public TelioDeviceKeyPairGenerator(ITelioBase telioBase)
    {
        _telioBase = telioBase;
    }

    public async Task<MeshnetKeyPair> GenerateKeyPair()
    {
        return await _telioBase.GenerateKeyPair().ConfigureAwait(false);
    }

    private ITelioBase _telioBase;
}
