/*
 * Holds the settings one OpenVPN connection provider instance runs with: identity, executable path
 * and process name, management host and password, OpenVPN service name, plugin path, config file,
 * DNS hosts and the state handlers keyed by OpenVpnState. Every property is required and
 * init-only, so whoever creates it must set all of them in one object initializer, and none can
 * change afterward.
 */
using BrareVan.LorbeRel.Connection.Contracts.Providers;
using BrareVan.LorbeRel.Connection.Contracts.StateMachine;
using BrareVan.LorbeRel.Connection.Providers.OpenVpn.Models;
using System;
using System.Collections.Generic;
using System.Net;

namespace BrareVan.LorbeRel.Connection.Providers.OpenVpn.Configuration;

internal sealed class OpenVpnProviderConfiguration : IConnectionProviderConfiguration<OpenVpnState>
{
    public required IPAddress[] DnsHosts { get; init; } = [];
    public required string ExecutablePath { get; init; } = string.Empty;
    public required Guid Id { get; init; }
    public required IPAddress ManagementHost { get; init; }
    public required string ManagementPassword { get; init; } = string.Empty;
    public required string Name { get; init; }
    public required string OpenVpnServiceName { get; init; } = string.Empty;
    public required string PluginPath { get; init; } = string.Empty;
    public required string ProcessName { get; init; } = string.Empty;
    public required IReadOnlyDictionary<OpenVpnState, IStateHandlerConfiguration<OpenVpnState, IConnectionProvider>> RegisteredStateHandlers { get; init; } = new Dictionary<OpenVpnState, IStateHandlerConfiguration<OpenVpnState, IConnectionProvider>>();
    public required string VpnConfig { get; init; } = string.Empty;
}
