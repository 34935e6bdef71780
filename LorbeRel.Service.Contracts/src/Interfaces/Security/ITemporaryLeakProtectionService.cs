using BrareVan.LorbeRel.LegacyConnection.Common.VPN;

namespace LorbeRel.Service.Contracts.Interfaces.Security;

/// <summary>Blocks traffic outside the tunnel until the VPN is connected.</summary>
public interface ITemporaryLeakProtectionService
{
    void TemporaryLeakProtectionVpnStateHandler(VpnState vpnState);

    void EnableTemporaryLeakProtection(string[] additionalWhitelistedApps);
}
