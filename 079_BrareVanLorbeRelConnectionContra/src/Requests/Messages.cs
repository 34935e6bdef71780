/*
 * Query and message types; each IQueryRequest<T> names the result type its handler returns, such
 * as bool or VpnState.
 */
using BrareVan.Communication.Pipes.PubSub;
using LorbeRel.Core.Models.Vpn;

namespace BrareVan.LorbeRel.Connection.Contracts.Requests;

public record ConnectionIsVpnProtocolActive(VpnProtocol Protocol) : IQueryRequest<bool>;
public record GetActiveConnectionProtocol() : IQueryRequest<VpnProtocol>;
/// <summary>
/// global:: is needed because inside this namespace LorbeRel would resolve to BrareVan.LorbeRel
/// first.
/// </summary>
public record GetConnectionProtocol() : IQueryRequest<global::LorbeRel.Core.Models.Settings.ConnectionProtocol>;
public record GetCurrentVpnProtocol() : IQueryRequest<VpnProtocol>;
/// <summary>
/// As classes, this and the next type compare by reference, unlike the records here.
/// </summary>
public class GetVpnConnectionProtocol : IQueryRequest<VpnProtocol>;
public class GetVpnConnectionState : IQueryRequest<VpnState>;
public record GetVpnCurrentConnectionState() : IQueryRequest<VpnState>;
public record struct IsTcpCompatibleWithThreatProtection() : IQueryRequest<bool>;
public record VpnReconnect();
