/*
 * Hands out VPN managers by delegating creation to the injected creator and, for the Telio path,
 * reporting which implementation was chosen and its version.
 */
using System;
using System.Reflection;
using System.Threading.Tasks;
using Liberation.Vpn.OpenVpn;
using Liberation.Vpn.Telio;
using Liberation.Vpn.VPN;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Connection.Contracts.Interfaces;
using LorbeRel.Core.Enums;

namespace BrareVan.LorbeRel.Connection.Services
{
    internal class VpnManagerProvider : IVpnManagerProvider
    {
        private readonly IVpnManagerCreator _vpnManagerCreator;
        private readonly ILogger<VpnManagerProvider> _logger;

        public VpnManagerProvider(IVpnManagerCreator vpnManagerCreator, ILogger<VpnManagerProvider> logger)
        {
            _vpnManagerCreator = vpnManagerCreator;
            _logger = logger;
        }

        public async Task<IVpnManager> GetOpenVpnManager()
        {
            return await _vpnManagerCreator.GetOpenVpnManager();
        }

        public async Task<(IVpnManager vpnManager, string version, ValsaLiaImplementationType type)>
            GetValsaliaManager()
        {
            _logger.LogInformation("Using LibTelio connection manager for connections");

            var vpnManager = await _vpnManagerCreator.GetTelioManager();
            // The version comes from the assembly that defines TelioManager, not from the returned
            // instance, so it reflects the loaded library build even if the creator returns
            // another type.
            var version = GetAssemblyVersion(typeof(TelioManager));
            // The implementation type is fixed to Libtelio; this method has no other branch.
            return (vpnManager, version, ValsaLiaImplementationType.Libtelio);
        }

        private string GetAssemblyVersion(Type type)
        {
            return type.Assembly.GetName().Version.ToString();
        }
    }
}
