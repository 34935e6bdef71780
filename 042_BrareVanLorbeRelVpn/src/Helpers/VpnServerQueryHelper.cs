using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts;
using LorbeRel.Core.Models.Servers;

namespace BrareVan.LorbeRel.Vpn.Helpers;

/// <summary> A query for the user's dedicated IP or server becomes a standard one once that subscription has expired. </summary>
internal class VpnServerQueryHelper(ICurrentUser currentUser) : IVpnServerQueryHelper
{
    public bool ChangeIntoStandardIfDedicatedIpExpired(ref VpnServerQuery query) =>
        ChangeIntoStandardIfExpired(ref query, ServiceType.DedicatedIP);

    public bool ChangeIntoStandardIfDedicatedServerExpired(ref VpnServerQuery query) =>
        ChangeIntoStandardIfExpired(ref query, ServiceType.DedicatedServer);

    private bool ChangeIntoStandardIfExpired(ref VpnServerQuery query, ServiceType service)
    {
        if (!currentUser.IsServiceSubscriptionExpired(service))
        {
            return false;
        }

        query = query with { ServerGroup = ServerGroup.Standard, SpecificServerID = null, DedicatedServerUuid = null };
        return true;
    }
}
