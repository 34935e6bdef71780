/*
 * Converts a Dedicated or Edge query into a standard one through the query helper when the
 * dedicated IP or the dedicated server has expired. When a conversion happens, the parameters are
 * changed in place: the new query is written back and the direct server is cleared.
 */
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.UiStates;

namespace BrareVan.LorbeRel.Vpn.Helpers;

internal class UiConnectParametersHelper : IUiConnectParametersHelper
{
    private readonly IVpnServerQueryHelper _vpnServerQueryHelper;

    public UiConnectParametersHelper(IVpnServerQueryHelper vpnServerQueryHelper)
    {
        _vpnServerQueryHelper = vpnServerQueryHelper;
    }

    public void ChangeConnectionIntoStandardIfExpiredDirectServer(UiConnectParameters uiConnectParameters)
    {
        var query = uiConnectParameters.Query;
        bool isSvpChanged;

        if (query.ServerGroup == ServerGroup.Dedicated)
        {
            // The query is passed by ref, so the helper can replace the local copy. The result is
            // written back only if it reports a change.
            isSvpChanged = _vpnServerQueryHelper.ChangeIntoStandardIfDedicatedIpExpired(ref query);
        }
        else if (query.ServerGroup == ServerGroup.Edge)
        {
            isSvpChanged = _vpnServerQueryHelper.ChangeIntoStandardIfDedicatedServerExpired(ref query);
        }
        else
        {
            isSvpChanged = false;
        }

        // Other server groups, and queries that were not converted, leave the parameters
        // completely untouched.
        if (!isSvpChanged)
        {
            return;
        }

        uiConnectParameters.Query = query;
        // Cleared so that a converted query is not paired with the earlier direct server.
        uiConnectParameters.DirectServerToConnect = null;
    }
}
