/*
 * Drives an IMeshnetLeakGuard and uses _isEnabled to record whether the last Enable returned
 * normally. Enabling combines the whitelisted apps and one extra provider process with DERP
 * servers and the incoming-connection setting. Failures on enable or disable are tagged with a
 * meshnet feature and logged, not thrown, and they leave the flag unchanged.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.ErrorDrain.Types;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.Liberation.Configuration;
using BrareVan.Liberation.NDivert.Features.Interfaces;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.LegacyConnection.Common.Meshnet.Enums;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Enums;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Events;
using BrareVan.LorbeRel.Meshnet.Service;
using BrareVan.LorbeRel.Startup.Ordering;
using LorbeRel.Core.Common;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Extensions;
using LorbeRel.Service.Contracts.Interfaces.Security;
using LorbeRel.Service.Contracts.Interfaces.Whitelist;
using LorbeRel.Service.Settings;
using Consts = LorbeRel.Core.Common.Consts;
using VpnState = BrareVan.LorbeRel.LegacyConnection.Common.VPN.VpnState;

namespace LorbeRel.Service.Security;

/// <summary>
/// Keeps a temporary meshnet leak block that whitelists the app's own process, the ValsaLia
/// adapter and DERP relays. It is removed once the VPN connects, and at startup and shutdown.
/// </summary>
public class MeshnetLeakGuardService : IMeshnetLeakGuardService, IBeforeShutdown, IAfterInit, IOrderedStep
{
    private readonly IMeshnetLeakGuard _meshnetLeakGuard;
    private readonly IWhitelistedAppsProvider _whitelistedAppsProvider;
    private readonly SettingsManager _settings;
    private readonly ILogger<MeshnetLeakGuardService> _logger;
    private readonly IDerpServersRepository _derpServersRepository;
    /// <summary>
    /// Set only after Enable returns and cleared only after Disable returns, so the VPN handler
    /// skips the disable call unless an enable succeeded.
    /// </summary>
    private bool _isEnabled;

    public MeshnetLeakGuardService(IMeshnetLeakGuard meshnetLeakGuard,
        IWhitelistedAppsProvider whitelistedAppsProvider,
        SettingsManager settings,
        IDerpServersRepository derpServersRepository,
        ILogger<MeshnetLeakGuardService> logger)
    {
        _meshnetLeakGuard = meshnetLeakGuard;
        _whitelistedAppsProvider = whitelistedAppsProvider;
        _settings = settings;
        _logger = logger;
        _derpServersRepository = derpServersRepository;
    }

    public void MeshnetLeakGuardVpnStateHandler(VpnState vpnState)
    {
        // Only Connected triggers the disable; Connecting and other states leave the block in
        // place.
        if (_isEnabled && vpnState == VpnState.Connected)
        {
            DisableMeshnetLeakGuard();
        }
    }

    public void EnableMeshnetLeakGuard()
    {
        try
        {
            // The extra process is appended to the whitelisted apps and the result is copied into
            // an array before it is passed on.
            var whitelistedApps = _whitelistedAppsProvider.GetWhitelistedApps()
                .Append(_whitelistedAppsProvider.GetBridaLiaProcess())
                .ToArray();
            var derpServers = _derpServersRepository.Get(20);
            _meshnetLeakGuard.Enable(whitelistedApps, [Consts.ValsaliaAdapterName], derpServers, _settings.GetAllowIncomingConnection());
            _isEnabled = true;
        }
        catch (Exception ex)
        {
            // Tags the exception with the meshnet feature before it is reported.
            ex.TryAddFeature(_ => "feature-meshnet");
            _logger.LogErrorReport(ex, "Failed to Enable TemporaryLeakBlock");
        }
    }

    public Task OnAfterInit()
    {
        DisableMeshnetLeakGuard();
        return Task.CompletedTask;
    }

    public Task OnBeforeShutdown(CancellationToken ct)
    {
        DisableMeshnetLeakGuard();
        return Task.CompletedTask;
    }

    private void DisableMeshnetLeakGuard()
    {
        try
        {
            _meshnetLeakGuard.Disable();
            // If Disable throws, the flag stays true, so the next Connected state tries again.
            _isEnabled = false;
        }
        catch (Exception ex)
        {
            ex.TryAddFeature(_ => "feature-meshnet");
            _logger.LogErrorReport(ex, "Failed to Disable MeshnetLeakGuard");
        }
    }

    /// <summary>
    /// The same ordering weight interface that LeakGuard implements, which gives 20 instead of this
    /// 10.
    /// </summary>
    public int Weight => 10;
}
