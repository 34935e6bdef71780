using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Core.Models.Settings;

public interface IConnectionConfigFacade
{
    Task<ConnectionProtocol> GetConnectionProtocol();
    Task<VpnProtocol> GetVpnProtocol();
    Task<bool> SetVpnProtocolIfChanged(VpnProtocol vpnProtocol);
    Task<ConnectionType> GetConnectionType();
    Task SetConnectionType(ConnectionType connectionType);
    Task<VpnServerQuery> GetConnectionQueryOrDefault();
    Task SetConnectionQuery(VpnServerQuery query);
    Task<bool> GetPostQuantumCryptographyEnabled();
}
