/*
 * Tracks which kind of network (cellular, Ethernet, WiFi or none) the main adapter provides and
 * raises events when it changes. Scans are started by interface-change notifications from the
 * repository, by manual requests and by TrustedWifiAvailabilityChanged messages. Each scan runs
 * under a retry policy. The scan compares the new network type, adapter and WiFi SSID with the
 * values kept from the previous scan. If they differ, it raises a Disconnected event for the old
 * type and then a Connected event for the new one, or only WifiConnected when notification is off.
 */
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Liberation.OS;
using BrareVan.Liberation.OS.Devices.Interfaces;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Interfaces;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Models.NetworkAdapter;
using BrareVan.LorbeRel.Network.Contracts;
using BrareVan.LorbeRel.Network.Contracts.CurrentNetwork;
using BrareVan.LorbeRel.Network.Contracts.Errors;
using BrareVan.LorbeRel.Network.Contracts.Messages;
using BrareVan.LorbeRel.Network.Contracts.WifiScanner;
using Polly;
using Polly.Retry;
using LorbeRel.Core.Contracts.Interfaces.Application;
using BrareVan.Infrastructure.Logging.Extensions;

namespace BrareVan.LorbeRel.Network
{
    internal class NetworkScanner : INetworkScanner,
        IEventHandler<TrustedWifiAvailabilityChanged>
    {
        private readonly ILogger _log;
        private readonly INetworkAdapterInformationService _networkAdapterInformationService;
        private readonly INetworkInterfaceRepository _networkInterfaceRepository;
        private readonly IWiFiScanner _wiFiScanner;
        private readonly AsyncRetryPolicy<bool> _retryPolicy;
        private NetworkAdapterInformation _lastAdapterInformation;
        private string _lastWifiSsid = string.Empty;

        public NetworkScanner(
            IApplicationEvents applicationEvents,
            INetworkAdapterInformationService networkAdapterInformationService,
            INetworkInterfaceRepository networkInterfaceRepository,
            ILogger<NetworkScanner> log,
            IWiFiScanner wiFiScanner)
        {
            // Retries on a false scan result or a NetworkEnumerationException, up to 10 times,
            // waiting retryCount squared seconds (1, 4, 9, … 100 s, 385 s in total). When every
            // attempt returns false, ExecuteAsync returns false without throwing.
            _retryPolicy = Policy.HandleResult<bool>(x => x is false)
                .Or<NetworkEnumerationException>()
                .WaitAndRetryAsync(10, retryCount => TimeSpan.FromSeconds(retryCount * retryCount));
            _networkAdapterInformationService = networkAdapterInformationService;
            _networkInterfaceRepository = networkInterfaceRepository;
            _log = log;
            _wiFiScanner = wiFiScanner;

            applicationEvents.ShutdownStarted += ApplicationEventsOnShutdownStarted;

            _networkInterfaceRepository.NetworkInterfacesChanged += OnNetworkAddressChanged;
        }

        private void ApplicationEventsOnShutdownStarted(object sender, EventArgs e)
        {
            // Only the repository subscription is removed at shutdown.
            _networkInterfaceRepository.NetworkInterfacesChanged -= OnNetworkAddressChanged;
        }

        public NetworkType ConnectedNetworkType { get; private set; } = NetworkType.None;

        public event EventHandler<NetworkChangedEventArgs>? NetworkChanged;

        public event EventHandler? WifiConnected;

        public Task Handle(TrustedWifiAvailabilityChanged e, CancellationToken cancellationToken)
        {
            // Message-driven scans always notify subscribers.
            return ScanWithRetryAsync(true);
        }

        public void CheckNetworkAdapters(bool notify)
        {
            _log.LogInformation("Manual network update requested, searching for new adapters...");
            // Fire-and-forget: the caller does not wait for the scan or any of its retries.
            ScanWithRetryAsync(notify).SafeIgnore(_log);
        }

        private void OnNetworkAddressChanged(IReadOnlyCollection<NetworkInterface> networkInterfaces)
        {
            _log.LogInformation("Network changed event raised, searching for new adapters...");
            ScanWithRetryAsync(true).SafeIgnore(_log);
        }

        private async Task ScanWithRetryAsync(bool notify)
        {
            try
            {
                await _retryPolicy.ExecuteAsync(
                    () => ScanNetworkAdapters(notify)).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // Reached when a retry ends in an exception, for example a
                // NetworkEnumerationException on the last attempt. A final false result does not
                // end up here.
                _log.LogErrorReport(ex, "Retry exhausted; failed to scan network adapters");
            }
        }

        private async Task<bool> ScanNetworkAdapters(bool notify)
        {
            var activeAdapter = _networkAdapterInformationService.GetMainIdentifiedAdapterInformation();
            // A missing adapter (null) and an adapter that is not Up are both reported as
            // NetworkType.None. Returning false makes the policy retry.
            if (activeAdapter?.Status != OperationalStatus.Up)
            {
                _log.LogWarning("Couldn't find any active adapter!");
                await InvokeNetworkChanged(NetworkType.None, activeAdapter, notify).ConfigureAwait(false);
                // Stored only after InvokeNetworkChanged, because NetworkRemainedSame compares
                // against the previous scan's adapter.
                _lastAdapterInformation = activeAdapter;
                return false;
            }

            // An adapter that is Up but of an unmapped type gives None. It still returns true, so
            // no retry follows.
            var currentlyConnectedNetwork = GetConnectedNetworkType(activeAdapter.Type);
            await InvokeNetworkChanged(currentlyConnectedNetwork, activeAdapter, notify).ConfigureAwait(false);
            _lastAdapterInformation = activeAdapter;
            
            if (currentlyConnectedNetwork == NetworkType.WiFi)
            {
                var (_, wifiSsid) = await _wiFiScanner
                    .TryQueryInterfaceSsidCurrentConnection(activeAdapter.Guid)
                    .ConfigureAwait(false);
                // The SSID is saved only for WiFi, after the comparison. A later WiFi scan can
                // then tell whether the SSID has changed.
                _lastWifiSsid = wifiSsid;
            }

            return true;
        }

        private async Task InvokeNetworkChanged(
            NetworkType newConnectedNetworkType,
            NetworkAdapterInformation newActiveAdapterInfo,
            bool notifyNetwork)
        {
            if (await NetworkRemainedSame(newConnectedNetworkType, newActiveAdapterInfo).ConfigureAwait(false))
            {
                return;
            }
            
            // No Disconnected event is raised when the previous state was None.
            if (ConnectedNetworkType != NetworkType.None && notifyNetwork)
            {
                NetworkChanged?.Invoke(this, new NetworkChangedEventArgs(ConnectedNetworkType, NetworkState.Disconnected));
            }

            ConnectedNetworkType = newConnectedNetworkType;
            if (newConnectedNetworkType == NetworkType.WiFi)
            {
                // Raised whenever the network changes to WiFi, whether or not notifyNetwork is
                // set.
                WifiConnected?.Invoke(this, EventArgs.Empty);
            }

            if (notifyNetwork)
            {
                NetworkChanged?.Invoke(this, new NetworkChangedEventArgs(ConnectedNetworkType, NetworkState.Connected));
            }
        }

        private async Task<bool> NetworkRemainedSame(NetworkType newConnectedNetworkType,
            NetworkAdapterInformation newActiveAdapterInfo)
        {
            // Compares the adapter objects with ==. For WiFi, the SSID must also match.
            var adapterRemainedSame = newConnectedNetworkType == ConnectedNetworkType
                                      && newActiveAdapterInfo == _lastAdapterInformation;
            if (newConnectedNetworkType == NetworkType.WiFi)
            {
                // For WiFi the SSID is queried again here, so a WiFi scan makes two SSID queries:
                // this one and the one in ScanNetworkAdapters.
                return adapterRemainedSame
                       && newActiveAdapterInfo is not null
                       && await WifiSsidRemainedSame(newActiveAdapterInfo).ConfigureAwait(false);
            }

            return adapterRemainedSame;
        }

        private async Task<bool> WifiSsidRemainedSame(NetworkAdapterInformation newActiveAdapterInfo)
        {
            var (_, wifiSsid) = await _wiFiScanner
                .TryQueryInterfaceSsidCurrentConnection(newActiveAdapterInfo.Guid)
                .ConfigureAwait(false);
            return _lastWifiSsid == wifiSsid;
        }

        private static NetworkType GetConnectedNetworkType(NetworkInterfaceType type) => type switch
        {
            NetworkInterfaceType.Wwanpp 
                or NetworkInterfaceType.Wwanpp2 
                or NetworkInterfaceType.Wman => NetworkType.Cellular,
            NetworkInterfaceType.FastEthernetT 
                or NetworkInterfaceType.GigabitEthernet 
                or NetworkInterfaceType.Ethernet 
                or NetworkInterfaceType.FastEthernetFx 
                or NetworkInterfaceType.Ethernet3Megabit => NetworkType.Ethernet,
            NetworkInterfaceType.Wireless80211 => NetworkType.WiFi,
            _ => NetworkType.None
        };
    }
}
