using BrareVan.LorbeRel.Infrastructure.Http.Gates;

namespace BrareVan.LorbeRel.Security.Connection.Vpn;

using Infrastructure.Http.Models.Result;

/// <summary>
/// Overrides http error with <see cref="ErrorType.VpnConnectionStateChanged"/> when the VPN state changed while the http request was performed 
/// </summary>
/// <param name="vpnConnectionState">Vpn connection state</param>
public class VpnConnectionChangingPostCheck(IVpnConnectionState vpnConnectionState) 
    : IHttpRequestPostCheck
{
    public PostRequestErrorCheckResult Execute()
    {
        // WasChanging stays set after the change ends, until the timeout clears it, so requests
        // that overlapped a change are flagged.
        if (!vpnConnectionState.WasChanging)
        {
            return PostRequestErrorCheckResult.Ignore;
        }

        return PostRequestErrorCheckResult.OverrideError(ErrorType.VpnConnectionStateChanged);
    }
}
