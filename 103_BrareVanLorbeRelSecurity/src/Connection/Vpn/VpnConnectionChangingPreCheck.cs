using BrareVan.LorbeRel.Infrastructure.Http.Gates;

namespace BrareVan.LorbeRel.Security.Connection.Vpn;

using Infrastructure.Http.Models.Result;

/// <summary>
/// Prevents requests from being sent out while the VPN Service is handling the VPN Connection.
/// </summary>
/// <param name="vpnConnectionState">Vpn connection state</param>
public class VpnConnectionChangingPreCheck(IVpnConnectionState vpnConnectionState) 
    : IHttpRequestPreCheck
{
    public PreRequestGateResult Execute()
    {
        // Only Connecting and Disconnecting count as changing; every other state lets requests
        // pass.
        if (!vpnConnectionState.IsChanging)
        {
            return PreRequestGateResult.Pass;
        }

        return PreRequestGateResult.Delay(ErrorType.VpnConnectionStateChanged);
    }
}
