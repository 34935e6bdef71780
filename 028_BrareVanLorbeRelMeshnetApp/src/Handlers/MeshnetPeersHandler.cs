/*
 * Reacts to in-process meshnet events by updating device flags and publishing follow-up events.
 * Peer status changes mark a device online or offline and queue it in a dictionary keyed by device
 * IP. A debouncer then runs NotifyPeersUpdated, which drains that dictionary into one
 * MeshnetPeersUpdated batch. Client connect and disconnect events toggle the device's routing
 * flag, publish an add or remove routing event, and then announce a routing status change whether
 * or not the device was found. Meshnet turning On or Off publishes a peer refresh event.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.Liberation.OS;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Meshnet.App.Messages.Meshnet;
using BrareVan.LorbeRel.Meshnet.Contracts.Interfaces;
using BrareVan.LorbeRel.Meshnet.Contracts.Messages;
using BrareVan.LorbeRel.Meshnet.Contracts.Models;
using LorbeRel.Core.Meshnet;
using MeshnetStateEvent = BrareVan.LorbeRel.Meshnet.Contracts.Messages.MeshnetStateEvent;

namespace BrareVan.LorbeRel.Meshnet.App.Handlers
{
    internal class MeshnetPeersHandler :
        IEventHandler<MeshnetPeerStatusChangedEvent>,
        IEventHandler<MeshnetClientDisconnectedEvent>,
        IEventHandler<MeshnetClientConnectedEvent>,
        IEventHandler<MeshnetStateEvent>
    {
        private readonly IEventFacade _eventFacade;
        private readonly ILogger<MeshnetPeersHandler> _logger;
        private readonly IMeshnetServiceDevices _meshnetServiceDevices;
        /// <summary>
        /// Holds devices waiting for the next batch, keyed by DeviceIp. If a peer changes twice
        /// before a flush, it keeps only one entry, and the last device object wins.
        /// </summary>
        private readonly ConcurrentDictionary<string, MeshnetDevice> _pendingUpdates;
        /// <summary>
        /// Created with a 100 ms window and shared by every status change, so rapid changes are
        /// sent through one NotifyPeersUpdated call.
        /// </summary>
        private readonly Debouncer _updateDebouncer;

        public MeshnetPeersHandler(
            IEventFacade eventFacade,
            ILogger<MeshnetPeersHandler> logger,
            IMeshnetServiceDevices meshnetServiceDevices)
        {
            _eventFacade = eventFacade;
            _logger = logger;
            _meshnetServiceDevices = meshnetServiceDevices;
            _pendingUpdates = new ConcurrentDictionary<string, MeshnetDevice>();
            _updateDebouncer = new Debouncer(TimeSpan.FromMilliseconds(100));
        }

        public async Task Handle(MeshnetPeerStatusChangedEvent notification, CancellationToken cancellationToken)
        {
            await PeerStatusChanged(notification.PeerState);
        }

        public async Task Handle(MeshnetClientDisconnectedEvent notification, CancellationToken cancellationToken)
        {
            await RemoveRoutingPeer(notification.ClientIp);
        }

        public async Task Handle(MeshnetClientConnectedEvent notification, CancellationToken cancellationToken)
        {
            await AddRoutingPeer(notification.ClientIp);
        }

        private async Task PeerStatusChanged(MeshnetPeerStatusChanged peerStatus)
        {
            try
            {
                MeshnetDevice? device = await _meshnetServiceDevices.GetDeviceByHostName(peerStatus.Hostname);
                // Hostnames with no known device are dropped quietly, with no log entry and no
                // queued update.
                if (device is null)
                {
                    return;
                }

                _logger.LogInformation(
                    "Peer '{DeviceIP}' changed status to '{State}'",
                    device.DeviceIp,
                    peerStatus.State);
                // Any state other than Connected, including intermediate ones, marks the device
                // offline.
                device.IsOnline = peerStatus.State == global::LorbeRel.Core.Models.Vpn.VpnState.Connected;

                _pendingUpdates.AddOrUpdate(device.DeviceIp, device, (_, _) => device);
                // The debounce task is not awaited, so the handler returns before the batch is
                // published. SafeIgnore hands any failure to the logger.
                _updateDebouncer.Debounce(NotifyPeersUpdated).SafeIgnore(_logger);
            }
            catch (Exception e)
            {
                _logger.LogErrorReport(e, "Failed to find device to change its status");
            }
        }

        private async Task AddRoutingPeer(IPAddress ipAddress)
        {
            try
            {
                MeshnetDevice? device = await _meshnetServiceDevices.GetDeviceByIp(ipAddress.ToString());
                // An unknown IP skips the add event and the flag change, but the status-changed
                // event below is still published.
                if (device != null)
                {
                    // The add event is published before IsRouting is set, so a failed publish
                    // leaves the flag unchanged.
                    await _eventFacade.Publish(new MeshnetAddRoutingPeerEvent(ipAddress));
                    device.IsRouting = true;
                }

                await _eventFacade.Publish(new MeshnetRoutingPeerStatusChanged());
            }
            catch (Exception e)
            {
                _logger.LogErrorReport(e, "Failed to find IP address to add to peer list");
            }
        }

        /// <summary>
        /// Works like AddRoutingPeer but clears the routing flag. It has no local catch, so lookup
        /// or publish failures reach the caller of Handle.
        /// </summary>
        private async Task RemoveRoutingPeer(IPAddress clientIPAddress)
        {
            MeshnetDevice? device = await _meshnetServiceDevices.GetDeviceByIp(clientIPAddress.ToString());
            if (device != null)
            {
                await _eventFacade.Publish(new MeshnetRemoveRoutingPeerEvent(clientIPAddress));
                device.IsRouting = false;
            }

            await _eventFacade.Publish(new MeshnetRoutingPeerStatusChanged());
        }

        private void NotifyPeersUpdated()
        {
            // Takes a snapshot of the values before clearing, so the next batch starts empty.
            MeshnetDevice[] updates = _pendingUpdates.Values.ToArray();

            _pendingUpdates.Clear();

            // An empty snapshot, for example after an earlier call already drained the queue,
            // publishes nothing.
            if (updates.Length == 0)
            {
                return;
            }

            _logger.LogInformation("Updating Meshnet peers {IPs}", updates.Select(x => x.DeviceIp));
            _eventFacade.Publish(new MeshnetPeersUpdated(updates)).SafeIgnore(_logger);
        }

        public async Task Handle(MeshnetStateEvent notification, CancellationToken cancellationToken)
        {
            switch (notification.State)
            {
                case MeshnetState.Off:
                // Only On and Off are handled here; other states fall through the switch and do
                // nothing.
                case MeshnetState.On:
                    // This is done to refresh peers status when meshnet state is turned 'On' or 'Off'
                    _logger.LogInformation("Updating Meshnet peers. State: {State}", notification.State);
                    // Sends an update with no devices, unlike the batched path, which always
                    // carries at least one device.
                    await _eventFacade.Publish(new MeshnetPeersUpdated(), cancellationToken);
                    break;
            }
        }
    }
}
