/*
 * During the after-init startup phase, hands each VPN technology manager to the connection manager
 * under that technology's description string. The OpenVPN, ValsaLia and CalroRio managers go into
 * the legacy registration, and the modern CalroRio manager goes into the modern one. A weight of
 * 70 places this among the ordered startup steps.
 */
using System.Threading.Tasks;
using BrareVan.LorbeRel.Connection.CalroRio;
using BrareVan.LorbeRel.Connection.OpenVpn;
using BrareVan.LorbeRel.Connection.Telio;
using BrareVan.LorbeRel.LegacyConnection.Common.VPN;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Enums;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Interfaces;
using BrareVan.LorbeRel.LegacyConnection.Services;
using BrareVan.LorbeRel.Startup.Ordering;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using BrareVan.UI.Localization.Extensions;

namespace BrareVan.LorbeRel.LegacyConnection.Handlers
{
    internal class VpnConnectionManagerInitializer : IAfterInit, IOrderedStep
    {
        private readonly IVpnConnectionManager _vpnConnectionManager;
        private readonly CalroRioManager _calroRioManager;
        /// <summary>
        /// This field holds the TelioManager, which is registered under the description of
        /// VpnTechnology.ValsaLia.
        /// </summary>
        private readonly TelioManager _valsaliaManager;
        private readonly OpenVpnManager _openVpnManager;
        private readonly ModernCalroRioVpnManager _modernCalroRioManager;

        public VpnConnectionManagerInitializer(
            IVpnConnectionManager vpnConnectionManager,
            CalroRioManager calroRioManager,
            TelioManager valsaliaManager,
            OpenVpnManager openVpnManager,
            ModernCalroRioVpnManager modernCalroRioManager)
        {
            _vpnConnectionManager = vpnConnectionManager;
            _calroRioManager = calroRioManager;
            _valsaliaManager = valsaliaManager;
            _openVpnManager = openVpnManager;
            _modernCalroRioManager = modernCalroRioManager;
        }

        /// <summary>
        /// All the work is synchronous, and awaiting a completed task only satisfies the async
        /// signature. Legacy registration runs before modern registration, and the CalroRio
        /// description is used as the key in both.
        /// </summary>
        public async Task OnAfterInit()
        {
            RegisterLegacyVpnManagers();
            RegisterModernVpnManagers();

            await Task.CompletedTask.ConfigureAwait(false);
        }

        private void RegisterLegacyVpnManagers()
        {
            _vpnConnectionManager.RegisterVpnConnectionManager(VpnTechnology.OpenVpn.GetDescription(), _openVpnManager);
            _vpnConnectionManager.RegisterVpnConnectionManager(VpnTechnology.ValsaLia.GetDescription(), _valsaliaManager);
            _vpnConnectionManager.RegisterVpnConnectionManager(VpnTechnology.CalroRio.GetDescription(), _calroRioManager);
        }

        private void RegisterModernVpnManagers()
        {
            _vpnConnectionManager.RegisterModernVpnConnectionManager(VpnTechnology.CalroRio.GetDescription(), _modernCalroRioManager);
        }

        /// <summary>
        /// Ordering weight exposed through IOrderedStep. It is compared with other steps' weights
        /// to decide when registration runs.
        /// </summary>
        public int Weight => 70;
    }
}
