using BrareVan.LorbeRel.LegacyConnection.Common.VPN;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Models.NetworkAdapter;

namespace LorbeRel.Service.Contracts.Interfaces.VpnAdapterRebind;

public interface IVpnAdapterRebindManager
{
    bool Enabled { get; }

    bool ShouldTurnOnTalbeZoOnRebind { get; set; }

    Task HandleVpnStatus(VpnStatus vpnStatus);

    Task HandleInterfaceAddressChanged(NetworkAdapterInformation vpnNetworkInterface);

    void SyncTalbeZoState();
}
