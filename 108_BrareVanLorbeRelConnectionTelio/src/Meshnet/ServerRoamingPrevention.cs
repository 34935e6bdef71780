/*
 * Keeps a list of recently disconnected WireGuard endpoints and asks firewall management to add or
 * remove roaming-prevention rules. Disconnect records an endpoint with its local disconnect time.
 * ActivatePrevention drops entries older than nine minutes and passes the current endpoint, the
 * remaining recent endpoints and this process's executable path to the firewall call.
 * DeactivatePrevention deletes those rules.
 */
using BrareVan.Liberation.Network.Firewall;
using BrareVan.LorbeRel.Connection.Telio.Meshnet.Interfaces;
using BrareVan.LorbeRel.LegacyConnection.Common.VPN;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;

namespace BrareVan.LorbeRel.Connection.Telio.Meshnet
{
    public class ServerRoamingPrevention : IServerRoamingPrevention
    {
        private readonly IFirewallManagement _firewallManagement;
        private List<ConnectionEndpointAndTimestamp> _previousWireGuardConnections = new();

        /// <summary>
        /// An endpoint disconnected at 10:00 is still kept at 10:08:59 and is dropped from 10:09
        /// onward.
        /// </summary>
        private readonly TimeSpan _serverRoamingWindow = TimeSpan.FromMinutes(9);

        public ServerRoamingPrevention(IFirewallManagement firewallManagement)
        {
            _firewallManagement = firewallManagement;
        }

        public void ActivatePrevention(IPEndPoint? connectionEndPoint)
        {
            // Pruning happens here, when prevention is activated, and the list is rebuilt without
            // the expired entries.
            _previousWireGuardConnections =
                _previousWireGuardConnections
                    .Where(x => x.DisconnectTimeStamp + _serverRoamingWindow > DateTime.Now)
                    .ToList();

            var ipEndpoints = _previousWireGuardConnections.Select(x => x.IPEndPoint).ToList();
            var exceptions = new List<Exception>();

            _firewallManagement.PreventWireGuardServerRoaming(
                Process.GetCurrentProcess().MainModule!.FileName!,
                "LorbeRel WireGuard Roaming Prevention",
                "LorbeRel",
                connectionEndPoint,
                ipEndpoints,
                exceptions
            );
        }

        public void Disconnect(IPEndPoint? connectionEndPoint)
        {
            // A null endpoint is ignored, and the same endpoint recorded twice is stored twice.
            if (connectionEndPoint is not null)
            {
                ConnectionEndpointAndTimestamp connection = new ConnectionEndpointAndTimestamp()
                {
                    IPEndPoint = connectionEndPoint,
                    DisconnectTimeStamp = DateTime.Now
                };
                _previousWireGuardConnections.Add(connection);
            }
        }

        public void DeactivatePrevention()
        {
            var exceptions = new List<Exception>();
            _firewallManagement.DeleteWireGuardServerRoaming(exceptions);
        }
    }
}
