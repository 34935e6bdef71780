using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Models.Vpn;

namespace BrareVan.LorbeRel.Vpn.Services;

public static class UiConnectParametersExtensions
{
	/// <summary>
	/// Only a CalroRio query with a protocol other than AutoDiscovered is forced to the Standard
	/// group; all others keep the queried group.
	/// </summary>
	public static ServerGroup GetConnectionServerGroup(this UiConnectParameters connectParameters, ConnectionProtocol connectionProtocol)
	{
		if (connectionProtocol == ConnectionProtocol.AutoDiscovered)
		{
			return connectParameters.Query.ServerGroup;
		}
		if (!connectParameters.Query.Protocol.IsCalroRio())
		{
			return connectParameters.Query.ServerGroup;
		}
		return ServerGroup.Standard;
	}

	public static VpnServerQuery CreateConnectionQuery(this UiConnectParameters connectParameters, ConnectionProtocol connectionProtocol)
	{
		VpnServerQuery query = connectParameters.Query;
		// Copies the query unchanged except for the server group.
		return new VpnServerQuery(query.Protocol, connectParameters.GetConnectionServerGroup(connectionProtocol), query.CountryId, query.CityId, query.SpecificServerID, query.DedicatedIpExcluded, query.DedicatedServerUuid);
	}
}
