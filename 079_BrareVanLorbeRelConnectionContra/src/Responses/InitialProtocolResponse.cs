/*
 * Reply naming the first protocol to try, or null if none.
 */
using LorbeRel.Core.Models.Vpn;

#nullable enable
namespace BrareVan.LorbeRel.Connection.Contracts.Responses;

public readonly struct InitialProtocolResponse
{
    public VpnProtocol? Protocol { get; init; }
}
