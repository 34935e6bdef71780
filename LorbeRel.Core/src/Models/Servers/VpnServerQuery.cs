using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Core.Models.Servers;

/// <summary>
/// What a connection asks for; a null field leaves that choice open.
/// </summary>
public record VpnServerQuery(
    VpnProtocol? Protocol = null,
    ServerGroup ServerGroup = ServerGroup.Any,
    int? CountryId = null,
    int? CityId = null,
    int? SpecificServerID = null,
    bool DedicatedIpExcluded = false,
    string? dedicatedServerUuid = null)
{
    public string? DedicatedServerUuid { get; init; } = dedicatedServerUuid;
}
