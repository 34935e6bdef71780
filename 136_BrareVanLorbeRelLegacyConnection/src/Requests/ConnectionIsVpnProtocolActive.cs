/*
 * Positional record carrying one Core VpnProtocol, compared by value.
 */
using LorbeRel.Core.Models.Vpn;

namespace BrareVan.LorbeRel.LegacyConnection.Contracts.Requests;
public record ConnectionIsVpnProtocolActive(VpnProtocol Protocol);
