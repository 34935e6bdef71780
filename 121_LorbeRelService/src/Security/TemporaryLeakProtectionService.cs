/*
 * Turns on a packet-diverting traffic block before the VPN is up and removes it once the VPN
 * reports Connected or the service is shutting down. Enabling merges caller-supplied apps with the
 * fixed whitelist. It then passes those apps, the adapter name, relay server IPs from the
 * repository and the incoming-connection setting to the packet divert manager. Both enabling and
 * disabling first ask the manager whether the block is active, so repeated calls do nothing. Every
 * failure is logged and sent to crash reporting instead of being thrown.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Liberation.PacketDivert;
using LorbeRel.Core.Common;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Service.Contracts.Interfaces.Security;
using LorbeRel.Service.KillSwitch;
using BrareVan.LorbeRel.Meshnet.Service;
using LorbeRel.Service.Contracts.Interfaces.Whitelist;
using LorbeRel.Service.Settings;
using VpnState = BrareVan.LorbeRel.LegacyConnection.Common.VPN.VpnState;

namespace LorbeRel.Service.Security;

public class TemporaryLeakProtectionService : ITemporaryLeakProtectionService, IBeforeShutdown
{
    private readonly IPacketDivertManager _packetDivertManager;
    private readonly IWhitelistedAppsProvider _whitelistedAppsProvider;
    private readonly ICrashReporting _crashReporting;
    private readonly SettingsManager _settings;
    private readonly ILogger _log;
    private readonly IDerpServersRepository _derpServersRepository;

    /// <summary>
    /// Set only after a successful enable and cleared after a successful disable. The VPN state
    /// handler uses it to skip disabling when this service never turned the block on.
    /// </summary>
    private bool _enabled;

    public TemporaryLeakProtectionService(
        IPacketDivertManager packetDivertManager,
        IWhitelistedAppsProvider whitelistedAppsProvider,
        ICrashReporting crashReporting,
        SettingsManager settings,
        IDerpServersRepository derpServersRepository,
        ILogger<TemporaryLeakProtectionService> log)
    {
        _packetDivertManager = packetDivertManager;
        _whitelistedAppsProvider = whitelistedAppsProvider;
        _crashReporting = crashReporting;
        _settings = settings;
        _derpServersRepository = derpServersRepository;
        _log = log;
    }

    public void TemporaryLeakProtectionVpnStateHandler(VpnState vpnState)
    {
        // Other states, such as connecting, leave the block in place.
        if (_enabled && vpnState == VpnState.Connected)
        {
            DisableTemporaryLeakProtection();
        }
    }

    public  void EnableTemporaryLeakProtection(string[] additionalWhitelistedApps)
    {
        try
        {
            // If the block is already active, this returns without changes, so _enabled keeps its
            // previous value.
            if (_packetDivertManager.IsTemporaryLeakBlockEnabled())
            {
                return;
            }
            // A null additionalWhitelistedApps throws here and lands in the catch below.
            var whitelistedApps = additionalWhitelistedApps.Concat(_whitelistedAppsProvider.GetWhitelistedApps()).ToArray();
            var vpnMeshnetIpRanges = new[] { Consts.ValsaliaAdapterName };
            
            var wgRelayPublicIps = _derpServersRepository.Get(20);
            _packetDivertManager.EnableTemporaryLeakBlock(whitelistedApps, vpnMeshnetIpRanges, wgRelayPublicIps, _settings.GetAllowIncomingConnection());
            // Set last, so it is true only when the enable call returned without throwing.
            _enabled = true;
        }
        catch (Exception e)
        {
            _log.LogError(e, "Failed to Enable TemporaryLeakBlock");
            _crashReporting.SendException(e, reuseIdentifier: true, useCortex: true);
        }
    }

    public Task OnBeforeShutdown()
    {
        // Runs whether or not _enabled is set; the manager check inside decides whether anything
        // is removed.
        DisableTemporaryLeakProtection();
        return Task.CompletedTask;
    }

    private void DisableTemporaryLeakProtection()
    {
        try
        {
            if (!_packetDivertManager.IsTemporaryLeakBlockEnabled())
            {
                return;
            }

            _packetDivertManager.DisableTemporaryLeakBlock();
            _enabled = false;
        }
        catch (Exception e)
        {
            _log.LogError(e, "Failed to Disable TemporaryLeakBlock");
            _crashReporting.SendException(e, reuseIdentifier: true, useCortex: true);
        }
    }
}
