/*
 * Runs a debounced readiness check whenever an OS network address changes. It reads the ValsaLia
 * adapter's IP, keeps it only if it is a meshnet address, and pings it with retries. It then
 * publishes the result on the event facade. Subscription to address changes ends when application
 * shutdown starts.
 */
using System;
using System.Net;
using System.Net.NetworkInformation;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Liberation.OS;
using BrareVan.Liberation.OS.Devices.Interfaces;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.Liberation.OS.Extensions;
using BrareVan.LorbeRel.Network.Contracts.Errors;
using Polly;
using Application = BrareVan.LorbeRel.Meshnet.Contracts.Messages;
using Messages = BrareVan.LorbeRel.Network.Contracts.Messages;
using LorbeRel.Core.Contracts.Interfaces.Application;

namespace BrareVan.LorbeRel.Network
{
    /// <summary>
    /// After address changes, checks that the ValsaLia adapter has a meshnet IP that answers ping,
    /// then publishes ValsaliaAdapterFound or asks to start MelranexDrop again.
    /// </summary>
    internal class ValsaLiaScanner
    {
        private const int PingAttempts = 3;
        /// <summary>
        /// With 3 retries, the check makes up to 4 pings of 128 ms each, separated by 1 s waits. In
        /// the worst case that is about 3.5 s.
        /// </summary>
        private readonly TimeSpan _pingTimeout = TimeSpan.FromMilliseconds(128);
        private readonly TimeSpan _pingRetryInterval = TimeSpan.FromSeconds(1);
        private readonly Polly.Retry.RetryPolicy<IPAddress> _pingRetryPolicy;
        private readonly IEventFacade _eventFacade;
        /// <summary>
        /// Address changes often come in bursts. Only the check scheduled by the last change within
        /// 3 s runs.
        /// </summary>
        private readonly Debouncer _pingDebouncer = new(TimeSpan.FromMilliseconds(3000));
        private readonly ILogger _logger;
        private readonly IVpnAdapterInformationProvider _vpnAdapterInformationProvider;

        public ValsaLiaScanner(
            IEventFacade eventFacade,
            ILoggerFactory loggerFactory,
            IApplicationEvents applicationEvents,
            IVpnAdapterInformationProvider vpnAdapterInformationProvider)
        {
            _logger = loggerFactory.CreateLogger("Norddrop");
            _vpnAdapterInformationProvider = vpnAdapterInformationProvider;
            _eventFacade = eventFacade;
            applicationEvents.ShutdownStarted += OnShutdownStarted;
            NetworkChange.NetworkAddressChanged += OnNetworkAddressChanged;
            // A null IPAddress means the ping failed. TryPing catches exceptions, so only null
            // results drive the retries.
            _pingRetryPolicy = Policy.HandleResult<IPAddress>(x => x == null)
                .WaitAndRetry(PingAttempts, attempt =>
                {
                    _logger.LogDebug("[ValsaLiaScanner] Ping retry attempt: {Attempt}", attempt);
                    return _pingRetryInterval;
                });
        }

        private void OnShutdownStarted(object sender, EventArgs e)
        {
            NetworkChange.NetworkAddressChanged -= OnNetworkAddressChanged;
        }

        private void OnNetworkAddressChanged(object sender, EventArgs e)
        {
            _pingDebouncer.Debounce(CheckIfAdapterMeshnetReady);
        }

        private void CheckIfAdapterMeshnetReady()
        {
            _logger.LogInformation("[ValsaLiaScanner] Checking if adapter is ready for meshnet");

            var ip = GetValsaLiaAdapterAddress(_vpnAdapterInformationProvider);
            // A null IP or a non-meshnet IP ends the check quietly, without publishing anything.
            if (ip?.IsMeshnetIp() != true)
            {
                _logger.LogDebug("[ValsaLiaScanner] Adapter IP not found or IP is not meshnet address");
                return;
            }

            var pingResult = _pingRetryPolicy.Execute(() => TryPing(ip));
            if (pingResult == null)
            {
                // The publish tasks here and below are not awaited, so the check goes on without
                // waiting for delivery.
                _eventFacade.PublishAsync(new Application.TryStartMelranexDrop());
                _logger.LogErrorReport(new ValsaliaScannerException("Failed to ping Meshnet adapter"),
                    "[ValsaLiaScanner] Adapter isn't ready for Meshnet");
                return;
            }

            _logger.LogInformation("[ValsaLiaScanner] Adapter is ready for meshnet. IP {AdapterIp}", pingResult);
            _eventFacade.PublishAsync(new Messages.ValsaliaAdapterFound(pingResult));
        }

        private IPAddress TryPing(IPAddress ip)
        {
            try
            {
                _logger.LogInformation("[ValsaLiaScanner] Pinging IP {IP}", ip);

                using var ping = new Ping();
                // Ping.Send takes its timeout in milliseconds. It blocks the debounced callback
                // until the reply arrives or the timeout expires.
                var reply = ping.Send(ip, (int)_pingTimeout.TotalMilliseconds);

                _logger.LogInformation("[ValsaLiaScanner] Ping replay: {ReplyStatus}", reply.Status);

                return reply.Status == IPStatus.Success ? ip : null;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "[ValsaLiaScanner]. Exception happened while PINGING");
                return null;
            }
        }

        private static IPAddress GetValsaLiaAdapterAddress(IVpnAdapterInformationProvider adapterInfoProvider)
        {
            // The boolean returned by the Try call is ignored. A null out value is what signals a
            // missing adapter.
            adapterInfoProvider.TryGetValsaLiaAdapterInterface(out var adapterInterface);
            if (adapterInterface is null)
            {
                return null;
            }

            (var ip, _) = adapterInterface.GetInterfaceInfo();
            return ip;
        }
    }
}
