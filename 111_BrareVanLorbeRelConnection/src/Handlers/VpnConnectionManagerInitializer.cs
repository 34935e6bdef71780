/*
 * After app init, registers the OpenVpn, ValsaLia and CalroRio managers with the central VPN
 * connection manager, each under the description string of its VpnTechnology value. Registration
 * is synchronous, and the awaited completed task exists only to fit the async signature.
 */
using System.Threading.Tasks;
using BrareVan.LorbeRel.Connection.Contracts.Enums;
using BrareVan.LorbeRel.Connection.Contracts.Interfaces;
using BrareVan.LorbeRel.Connection.CalroRio;
using BrareVan.LorbeRel.Connection.OpenVpn;
using BrareVan.LorbeRel.Connection.Telio;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Extensions;

namespace BrareVan.LorbeRel.Connection.Handlers;

internal class VpnConnectionManagerInitializer : IAfterInit, ISequentialAppEvent
{
    private readonly IVpnConnectionManager _vpnConnectionManager;
    private readonly CalroRioManager _calroRioManager;
    /// <summary>
    /// This TelioManager is the one registered under the ValsaLia technology key.
    /// </summary>
    private readonly TelioManager _valsaliaManager;
    private readonly OpenVpnManager _openVpnManager;

    public VpnConnectionManagerInitializer(
        IVpnConnectionManager vpnConnectionManager,
        CalroRioManager calroRioManager,
        TelioManager valsaliaManager,
        OpenVpnManager openVpnManager)
    {
        _vpnConnectionManager = vpnConnectionManager;
        _calroRioManager = calroRioManager;
        _valsaliaManager = valsaliaManager;
        _openVpnManager = openVpnManager;
    }

    public async Task OnAfterInit()
    {
        // The key is the result of GetDescription, so changing an enum value's description changes
        // the key its manager is registered under.
        _vpnConnectionManager.RegisterVpnConnectionManager(VpnTechnology.OpenVpn.GetDescription(), _openVpnManager);
        _vpnConnectionManager.RegisterVpnConnectionManager(VpnTechnology.ValsaLia.GetDescription(), _valsaliaManager);
        _vpnConnectionManager.RegisterVpnConnectionManager(VpnTechnology.CalroRio.GetDescription(), _calroRioManager);

        await Task.CompletedTask;
    }

    public int Weight => 1;
}
