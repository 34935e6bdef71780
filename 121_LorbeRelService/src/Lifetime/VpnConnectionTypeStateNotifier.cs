/*
 * Tracks the VPN connection type and publishes it to the state registry as dip, ds or default.
 * Status changes arrive through the connection manager event, which is subscribed in OnAfterInit
 * and removed in Dispose. A connected status is classified from the request's server categories,
 * while any other status that is not a reconnect resets the type to default. Repeated values are
 * suppressed by remembering the last published one.
 */
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using BrareVan.LorbeRel.Infrastructure.States;
using BrareVan.LorbeRel.LegacyConnection.Common.VPN;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Interfaces;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Requests;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace LorbeRel.Service.Lifetime;

internal sealed class VpnConnectionTypeStateNotifier : IAfterInit, IDisposable
{
    private const string DedicatedIpType = "dip";
    private const string DedicatedServerType = "ds";
    private const string DefaultType = "default";
    private const string DedicatedIpCategory = "DedicatedIp";
    private const string DedicatedServerCategory = "DedicatedServer";

    private readonly IStateRegistry _stateRegistry;
    private readonly IVpnConnectionManager _vpnConnectionManager;
    private readonly ILogger<VpnConnectionTypeStateNotifier> _logger;

    /// <summary>
    /// Null until the first publish, so the first status received always writes a value.
    /// </summary>
    private string? _lastPublished;

    public VpnConnectionTypeStateNotifier(
        IStateRegistry stateRegistry,
        IVpnConnectionManager vpnConnectionManager,
        ILogger<VpnConnectionTypeStateNotifier> logger)
    {
        _stateRegistry = stateRegistry;
        _vpnConnectionManager = vpnConnectionManager;
        _logger = logger;
    }

    public Task OnAfterInit()
    {
        _vpnConnectionManager.StatusChanged += OnStatusChanged;
        return Task.CompletedTask;
    }

    public void Dispose()
    {
        _vpnConnectionManager.StatusChanged -= OnStatusChanged;
    }

    private void OnStatusChanged(object? sender, VpnStatusChangedEventArgs e)
    {
        var status = e.Status;
        if (status.State == VpnState.Connected)
        {
            Publish(ToConnectionType(status));
        }
        else if (!status.IsReconnecting)
        {
            Publish(DefaultType);
        }
    }

    private static string ToConnectionType(VpnStatus status)
    {
        // Only a ConnectionRequest tag carries categories; a missing connection or a tag of
        // another type falls back to default.
        var request = status.HasConnectionValue ? status.Connection.Tag as ConnectionRequest : null;
        if (request is null)
        {
            return DefaultType;
        }

        var categories = request.ServerCategories;
        // Dedicated IP takes precedence when both categories are present.
        if (categories.Contains(DedicatedIpCategory))
        {
            return DedicatedIpType;
        }

        return categories.Contains(DedicatedServerCategory) ? DedicatedServerType : DefaultType;
    }

    private void Publish(string type)
    {
        // Duplicate values are skipped, e.g. two Connected events for the same dedicated IP server
        // publish only once.
        if (type == _lastPublished)
        {
            return;
        }

        _lastPublished = type;
        _stateRegistry.Set("vpn.connection.type", type, true);
        _logger.LogDebug("VPN connection type state in registry changed to {type}", type);
    }
}
