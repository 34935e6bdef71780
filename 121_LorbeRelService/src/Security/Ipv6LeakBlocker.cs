/*
 * Turns off IPv6 whenever the set of network interfaces changes while the VPN reports Connected.
 * OnAfterInit makes sure the documents folder exists, initializes the network interface source,
 * and then subscribes to the repository's change event. Dispose removes that subscription.
 * ToggleIPv6 can also be called directly, and it logs how long ToggleIPv6InterfaceBindings took.
 * This handler only ever disables IPv6; enabling happens only when a caller passes true to
 * ToggleIPv6.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Liberation.Network;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Interfaces;
using BrareVan.LorbeRel.LegacyConnection.Common.VPN;
using BrareVan.LorbeRel.Startup.Ordering;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using BrareVan.Liberation.OS.Devices.Interfaces;
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using System.Diagnostics;

namespace LorbeRel.Service.Security
{
    public partial class Ipv6LeakBlocker : IIpv6LeakBlocker, IAfterInit, IDisposable, IOrderedStep
    {
        private readonly ILogger _logger;

        private INetworkInterfaces _networkInterfaces;
        private INetworkInterfaceRepository _networkInterfaceRepository;
        private IVpnConnectionManager _vpnConnectionManager;

        public Ipv6LeakBlocker(
            ILogger<Ipv6LeakBlocker> logger,
            INetworkInterfaces networkInterfaces,
            INetworkInterfaceRepository networkInterfaceRepository,
            IVpnConnectionManager vpnConnectionManager)
        {
            _networkInterfaces = networkInterfaces;
            _networkInterfaceRepository = networkInterfaceRepository;
            _vpnConnectionManager = vpnConnectionManager;

            _logger = logger;
        }

        /// <summary>
        /// Interfaces are initialized before the handler is attached, so change notifications are
        /// handled only after initialization has run; the returned task is already complete.
        /// </summary>
        public Task OnAfterInit()
        {
            CreateDocumentsFolder();
            _networkInterfaces.Initialize();
            _networkInterfaceRepository.NetworkInterfacesChanged += OnNetworkInterfacesChanged;

            return Task.CompletedTask;
        }

        /// <summary>
        /// The interface collection passed in is ignored. Any VPN state other than Connected
        /// returns early, so interface changes while disconnected leave IPv6 as it is.
        /// </summary>
        private void OnNetworkInterfacesChanged(IReadOnlyCollection<NetworkInterface> _)
        {
            if (_vpnConnectionManager.VpnStatus.State != VpnState.Connected)
            {
                return;
            }

            _logger.LogInformation("Liberation interface change detected. Turning off IPv6.");
            ToggleIPv6(enable: false);
        }


        /// <summary>
        /// Stopwatch wraps only the binding change, so the logged duration is the time to apply the
        /// bindings; enable false logs "disabled".
        /// </summary>
        public void ToggleIPv6(bool enable)
        {
            var stopwatch = Stopwatch.StartNew();
            ToggleIPv6InterfaceBindings(enable);
            _logger.LogInformation("IPv6 {toggleAction}, took {duration}ms", enable ? "enabled" : "disabled", stopwatch.ElapsedMilliseconds);
        }

        /// <summary>
        /// GetFolderPath is called only so that the Create option makes the folder exist; the
        /// returned path is discarded. Any exception is logged and swallowed, so startup continues
        /// without the folder.
        /// </summary>
        private void CreateDocumentsFolder()
        {
            try
            {
                Environment.GetFolderPath(
                    Environment.SpecialFolder.MyDocuments,
                    Environment.SpecialFolderOption.Create);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Failed to get or create documents folder");
            }
        }

        /// <summary>
        /// Detaches the same handler added in OnAfterInit, so interface changes after disposal no
        /// longer toggle IPv6.
        /// </summary>
        public void Dispose()
        {
            _networkInterfaceRepository.NetworkInterfacesChanged -= OnNetworkInterfacesChanged;
        }

        /// <summary>
        /// Fixed weight reported through IOrderedStep.
        /// </summary>
        public int Weight => 30;
    }
}
