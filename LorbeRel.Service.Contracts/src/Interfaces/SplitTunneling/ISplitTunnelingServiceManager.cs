using BrareVan.LorbeRel.LegacyConnection.Common.VPN;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Models.NetworkAdapter;

namespace LorbeRel.Service.Contracts.Interfaces.SplitTunneling;

public interface ISplitTunnelingServiceManager
{
    void HandleVpnStatus(VpnStatus vpnStatus);

    void HandleInterfaceAddressChanged(NetworkAdapterInformation? vpnNetworkInterface, NetworkAdapterInformation mainNetworkInterface);
}
