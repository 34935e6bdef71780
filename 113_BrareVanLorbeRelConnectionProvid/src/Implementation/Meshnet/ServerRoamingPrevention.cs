/*
 * Records WireGuard endpoints as they disconnect. On activation, it passes the current endpoint,
 * plus those disconnected within the last nine minutes, to the firewall's roaming prevention for
 * this process's executable. Deactivation deletes that setting through the firewall but leaves the
 * recorded list as it is.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using BrareVan.LorbeRel.Connection.Telio.Meshnet.Interfaces;
using BrareVan.Liberation.Network.Firewall;
using BrareVan.LorbeRel.LegacyConnection.Common.VPN;
using System.Diagnostics;

namespace BrareVan.LorbeRel.Connection.Providers.ValsaLia.Implementation.Meshnet;
public class ServerRoamingPrevention : IServerRoamingPrevention
{
    private readonly IFirewallManagement _firewallManagement;
    private List<ConnectionEndpointAndTimestamp> _previousWireGuardConnections;
    private readonly TimeSpan _serverRoamingWindow;

    public ServerRoamingPrevention(IFirewallManagement firewallManagement)
    {
        _firewallManagement = firewallManagement;
        _previousWireGuardConnections = new List<ConnectionEndpointAndTimestamp>();
        _serverRoamingWindow = TimeSpan.FromMinutes(9);
    }

    public void ActivatePrevention(IPEndPoint connectionEndPoint)
    {
        // Pruning happens only here. For example, an endpoint disconnected at 10:00 is still
        // passed at 10:08 but dropped after 10:09. DateTime.Now is local time.
        _previousWireGuardConnections = _previousWireGuardConnections
            .Where(x => x.DisconnectTimeStamp + _serverRoamingWindow > DateTime.Now)
            .ToList();
        var previousEndpoints = _previousWireGuardConnections
            .Select(x => x.IPEndPoint)
            .ToList();
        var exceptions = new List<Exception>();
        _firewallManagement.PreventWireGuardServerRoaming(Process.GetCurrentProcess().MainModule!.FileName,
            "LorbeRel WireGuard Roaming Prevention",
            "LorbeRel",
            connectionEndPoint,
            previousEndpoints,
            exceptions);
    }

    public void Disconnect(IPEndPoint connectionEndPoint)
    {
        // A null endpoint is ignored, so nothing is recorded for it.
        if (connectionEndPoint is not null)
        {
            var wireguardConnection = new ConnectionEndpointAndTimestamp
            {
                IPEndPoint = connectionEndPoint,
                DisconnectTimeStamp = DateTime.Now,
            };
            _previousWireGuardConnections.Add(wireguardConnection);
        }
    }

    public void DeactivatePrevention()
    {
        var exceptions = new List<Exception>();
        _firewallManagement.DeleteWireGuardServerRoaming(exceptions);
    }
}
