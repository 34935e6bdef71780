using System.Threading.Tasks;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Enums;

namespace Liberation.Vpn.Telio.Meshnet.Interfaces;

public interface IValsaliaAdapterStateProvider
{
    Task<ValsaliaAdapterState> GetAdapterState(string peerIpAddress, int userId);
}
