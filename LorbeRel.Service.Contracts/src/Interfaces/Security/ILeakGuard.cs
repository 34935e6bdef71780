using BrareVan.LorbeRel.LegacyConnection.Common.VPN;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Interfaces;

namespace LorbeRel.Service.Contracts.Interfaces.Security;

public interface ILeakGuard
{
    Task FixLeaks(VpnStatus status, IVpnConfig vpnConfig, string vpnProviderVersion = "");

    Task ReapplyLeakProtection();

    bool DisableNDivertLeakBlock();

    bool IsLeakBlockEnabled();
}
