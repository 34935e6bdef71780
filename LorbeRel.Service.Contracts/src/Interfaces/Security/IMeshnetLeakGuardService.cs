using BrareVan.LorbeRel.LegacyConnection.Common.VPN;

namespace LorbeRel.Service.Contracts.Interfaces.Security;

public interface IMeshnetLeakGuardService
{
    void MeshnetLeakGuardVpnStateHandler(VpnState vpnState);

    void EnableMeshnetLeakGuard();
}
