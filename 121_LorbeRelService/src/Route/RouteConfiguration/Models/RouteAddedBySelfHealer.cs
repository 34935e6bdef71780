/*
 * Event record that carries a route entry and the VPN protocol it was added for.
 */
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Enums;
using BrareVan.LorbeRel.NetworkConfiguration.RouteTable;

namespace LorbeRel.Service.Route.RouteConfiguration.Models;

internal readonly record struct RouteAddedBySelfHealer(Ip4RouteEntry RouteTarget, VpnProtocol HealedProtocol) : IBaseEvent;
