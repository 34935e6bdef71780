/*
 * Produces meshnet device key pairs by asking the telio base for a new pair and returning the
 * Value of its result. It adds no checks of its own, and the await does not capture the
 * synchronization context.
 */
using BrareVan.LorbeRel.Connection.Telio.Management.Interfaces;
using BrareVan.LorbeRel.LegacyConnection.Common.Meshnet.Models;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Interfaces;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Connection.Providers.ValsaLia.Implementation.Providers;

public class TelioDeviceKeyPairGenerator : IDeviceKeyPairGenerator
{
    private ITelioBase _telioBase;

    public TelioDeviceKeyPairGenerator(ITelioBase telioBase)
    {
        _telioBase = telioBase;
    }

    public async Task<MeshnetKeyPair> GenerateKeyPair()
    {
        var result = await _telioBase.GenerateKeyPair().ConfigureAwait(false);
        return result.Value;
    }
}
