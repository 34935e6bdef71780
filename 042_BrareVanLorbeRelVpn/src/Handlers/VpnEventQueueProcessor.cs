/*
 * Serializes VPN status notifications through an unbounded channel. Handle, under a lock, drops
 * items older than the last accepted timestamp and writes the rest. A single background loop,
 * started before startup, reads the items one at a time and republishes each as a legacy
 * VpnConnectionServiceStatusChanged event. Dispose cancels the token the loop checks between
 * items.
 */
using System;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using BrareVan.Communication.InProcess.Legacy;

namespace BrareVan.LorbeRel.Vpn.Handlers
{
    /// <summary>
    /// Handles pushing VpnConnectionServiceStatusChanged notifications downstream on a single thread queue.
    /// This enables skipping events if more recent events were detected while processing.
    /// </summary>
    internal class VpnEventQueueProcessor
        : IEventHandler<VpnConnectionStatusQueueItem>, IBeforeStartup, IDisposable
    {
        private readonly ILegacyEventFacade _eventFacade;
        private readonly ILogger<VpnEventQueueProcessor> _logger;
        private readonly CancellationTokenSource _cancellationTokenSource;
        private readonly Channel<VpnConnectionStatusQueueItem> _channel;
        /// <summary>
        /// Makes the timestamp check, the timestamp update and the channel write one step. Without
        /// it, two concurrent Handle calls could both pass the check against the same old timestamp
        /// and enqueue out of order.
        /// </summary>
        private readonly object _enqueueLock;
        /// <summary>
        /// Timestamp of the last accepted notification. Starting at MinValue means the first
        /// notification is always accepted.
        /// </summary>
        private DateTimeOffset _lastVpnStateChangeTimestamp;
        
        public VpnEventQueueProcessor(
            ILegacyEventFacade eventFacade, 
            ILogger<VpnEventQueueProcessor> logger)
        {
            _eventFacade = eventFacade;
            _logger = logger;
            _cancellationTokenSource = new CancellationTokenSource();
            _channel = Channel.CreateUnbounded<VpnConnectionStatusQueueItem>();
            _enqueueLock = new object();
            _lastVpnStateChangeTimestamp = DateTimeOffset.MinValue;
        }

        public Task OnBeforeStartup()
        {
            // The loop is started without awaiting, so startup never waits on it and it runs on
            // the thread pool for the life of this object.
            Task.Run(ProcessQueue);
            return Task.CompletedTask;
        }
        
        public Task Handle(VpnConnectionStatusQueueItem notification, CancellationToken cancellationToken)
        {
            lock (_enqueueLock)
            {
                // Only strictly older items are dropped. With the last accepted item at t=5, an
                // item at t=4 is skipped, while another item at t=5 is queued.
                if (notification.Notification.Timestamp < _lastVpnStateChangeTimestamp)
                {
                    _logger.LogInformation("Connection state {state} with earlier timestamp received, skipping.",
                        notification.Notification.State);
                    return Task.CompletedTask;
                }

                _logger.LogInformation("Processing VpnConnectionStatusQueueItem {CurrentVpnProtocol}",
                    notification.Notification.ServerDescription.ServerConnectRelatedInfo.CurrentVpnProtocol);

                _lastVpnStateChangeTimestamp = notification.Notification.Timestamp;
                // TryWrite on an unbounded channel does not wait for space, so the lock is held
                // only briefly.
                _channel.Writer.TryWrite(notification);
            }
            return Task.CompletedTask;
        }

        private async Task ProcessQueue()
        {
            var ct = _cancellationTokenSource.Token;
            while (!ct.IsCancellationRequested)
            {
                // Each pass handles at most one item, and cancellation is checked only between
                // passes.
                await ConsumeAndPublishStatus(ct);
            }
        }

        private async Task ConsumeAndPublishStatus(CancellationToken ct)
        {
            // Every exception is logged and swallowed, so one failed read or publish does not end
            // the loop.
            try
            {
                var statusChangedQueueItem = await _channel.Reader.ReadAsync();
                _logger.LogInformation("Publishing VpnConnectionStatusQueueItem {CurrentVpnProtocol}",
                    statusChangedQueueItem.Notification.ServerDescription.ServerConnectRelatedInfo.CurrentVpnProtocol);

                // Sending backwards compatible notification from the IPC1 to publish it for other consumers using IPC2.
                await _eventFacade.PublishLegacy<VpnConnectionServiceStatusChanged>
                    (statusChangedQueueItem.Notification, ct);
            }
            catch (Exception exc)
            {
                _logger.LogError(exc,
                    $"Error while consuming and publishing {nameof(VpnConnectionStatusQueueItem)}");
            }
        }

        public void Dispose()
        {
            _cancellationTokenSource.Cancel();
            _cancellationTokenSource.Dispose();
        }
    }
}
