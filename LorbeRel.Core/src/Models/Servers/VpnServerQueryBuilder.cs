using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Core.Models.Servers;

/// <summary>
/// Builds a new query from an optional starting query; each call replaces one field.
/// </summary>
public class VpnServerQueryBuilder
{
    private VpnServerQuery _query;

    public VpnServerQueryBuilder(VpnServerQuery? query = null)
    {
        _query = query ?? new VpnServerQuery();
    }

    public VpnServerQueryBuilder OfServerGroup(ServerGroup serverGroup)
    {
        _query = _query with { ServerGroup = serverGroup };
        return this;
    }

    public VpnServerQueryBuilder OfVpnProtocol(VpnProtocol? protocol)
    {
        _query = _query with { Protocol = protocol };
        return this;
    }

    public VpnServerQueryBuilder InCountry(int? countryId)
    {
        _query = _query with { CountryId = countryId };
        return this;
    }

    public VpnServerQueryBuilder InCity(int? cityId)
    {
        _query = _query with { CityId = cityId };
        return this;
    }

    public VpnServerQueryBuilder InSpecificServer(int? serverId)
    {
        _query = _query with { SpecificServerID = serverId };
        return this;
    }

    public VpnServerQuery Build() => _query;
}
