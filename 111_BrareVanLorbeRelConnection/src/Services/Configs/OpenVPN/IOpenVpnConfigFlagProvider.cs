/*
 * Async lookup choosing the OpenVPN config flags for a connection request and protocol.
 */
using BrareVan.LorbeRel.Connection.Contracts.Requests;
using LorbeRel.Core.Models.Vpn;

namespace BrareVan.LorbeRel.Connection.Services.Configs.OpenVPN;

internal interface IOpenVpnConfigFlagProvider
{
    Task<OpenVpnConfigFlags> Resolve(ConnectionRequest connection, VpnProtocol protocol);
}
