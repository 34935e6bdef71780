using BrareVan.LorbeRel.LegacyConnection.Common.VPN;

namespace LorbeRel.Service.Contracts.Interfaces.DnsLeakProtection;

public interface IDnsLeakProtectionManager
{
    bool Enabled { get; }

    Task HandleVpnStatus(VpnStatus vpnStatus);
}
