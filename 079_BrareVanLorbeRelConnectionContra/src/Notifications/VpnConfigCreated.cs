/*
 * Describes a newly created VPN configuration by its technology, the adapter name it uses and its
 * protocol.
 */
using BrareVan.LorbeRel.Connection.Common.VPN;
using BrareVan.LorbeRel.Connection.Contracts.Enums;

namespace BrareVan.LorbeRel.Connection.Contracts.Notifications;

public record struct VpnConfigCreated
{
    public VpnTechnology VpnTechnology { get; init; }
    public string AdapterName { get; init; }
    public VpnProtocol VpnProtocol { get; init; }
}
