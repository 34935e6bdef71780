/*
 * Builds VPN manager instances for two back ends, OpenVPN and Telio, from dependencies injected
 * once into the constructor. Each Get method creates a fresh manager on every call, so two calls
 * never share an instance. The work is synchronous, and the results are wrapped in
 * already-completed tasks to fit the asynchronous interface. The OpenVPN manager gets a single
 * typed logger, while the Telio manager gets the logger factory along with error handling,
 * analytics, firewall and feature-configuration services.
 */
using System.Threading.Tasks;
using Liberation.Vpn.OpenVpn;
using Liberation.Vpn.OpenVpn.Management.Interfaces;
using Liberation.Vpn.Telio;
using Liberation.Vpn.Telio.Handlers;
using Liberation.Vpn.Telio.Management.Interfaces;
using Liberation.Vpn.VPN;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Connection.Contracts.Interfaces;
using BrareVan.Liberation.Network.Firewall;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Interfaces.FeatureConfig;

namespace BrareVan.LorbeRel.Connection.Services
{
    internal class VpnManagerCreator : IVpnManagerCreator
    {
        private readonly ITelioConnector _telioConnector;
        private readonly IHandleTelioErrors _handleTelioErrors;
        private readonly ICrashReporting _crashReporting;
        private readonly ITelioAnalytics _telioAnalytics;
        private readonly IOpenVpnOptionsProvider _openVpnOptionsProvider;
        private readonly IOpenVpnDriver _openVpnDriver;
        private readonly IFirewallManagement _firewallManagement;
        private readonly ILorbeRelServiceFeatureConfig _serviceFeatureConfig;
        private readonly ILoggerFactory _loggerFactory;
        /// <summary>
        /// Typed for OpenVpnManager because it is handed directly to that manager rather than
        /// created from the factory.
        /// </summary>
        private readonly ILogger<OpenVpnManager> _logger;

        public VpnManagerCreator(
            ITelioConnector telioConnector,
            IHandleTelioErrors handleTelioErrors,
            ICrashReporting crashReporting,
            ITelioAnalytics telioAnalytics,
            IOpenVpnOptionsProvider openVpnOptionsProvider,
            IOpenVpnDriver openVpnDriver,
            IFirewallManagement firewallManagement,
            ILorbeRelServiceFeatureConfig serviceFeatureConfig,
            ILoggerFactory loggerFactory,
            ILogger<OpenVpnManager> logger)
        {
            _telioConnector = telioConnector;
            _handleTelioErrors = handleTelioErrors;
            _crashReporting = crashReporting;
            _telioAnalytics = telioAnalytics;
            _openVpnOptionsProvider = openVpnOptionsProvider;
            _openVpnDriver = openVpnDriver;
            _firewallManagement = firewallManagement;
            _serviceFeatureConfig = serviceFeatureConfig;
            _loggerFactory = loggerFactory;
            _logger = logger;
        }

        public Task<IVpnManager> GetOpenVpnManager()
        {
            // The cast lets Task.FromResult produce Task<IVpnManager> instead of
            // Task<OpenVpnManager>, which would not convert to the return type.
            return Task.FromResult((IVpnManager)new OpenVpnManager(_openVpnOptionsProvider, _openVpnDriver, _logger));
        }

        public Task<IVpnManager> GetTelioManager()
        {
            return Task.FromResult((IVpnManager)new TelioManager(_telioConnector, _handleTelioErrors, _telioAnalytics, _firewallManagement, _serviceFeatureConfig, _loggerFactory));
        }
    }
}
