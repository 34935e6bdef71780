/*
 * Immutable reply carrying a Core VpnProtocol, or null when none is set.
 */
using LorbeRel.Core.Models.Vpn;

namespace BrareVan.LorbeRel.LegacyConnection.Contracts.Responses;
public readonly struct InitialProtocolResponse
{
    public VpnProtocol? Protocol { get; init; }
}
