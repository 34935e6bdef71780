/*
 * Switches a native traffic-blocking kill switch on and off through the NDivert manager, adding
 * the relay (DERP) server list and an incoming-connection flag when it enables. Both calls first
 * check the native state, so a repeated call is skipped. Any exception is logged rather than
 * thrown. A failed enable also calls Disable, which turns the native switch off if it reports
 * being on.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Liberation.NDivert.Features.Interfaces;
using BrareVan.LorbeRel.Meshnet.Service;
using BrareVan.Infrastructure.Logging.Extensions;
using LorbeRel.Core.Errors;
using LorbeRel.Service.Contracts.Interfaces.Settings;
using System;
using System.Linq;

namespace LorbeRel.Service.InternetKillSwitch;

/// <summary>
/// manager for KillSwitch
/// </summary>
/// <param name="nDivertKillSwitchManager">native KillSwitch service</param>
/// <param name="settings">holds KillSwitch settings</param>
/// <param name="logger">log</param>
public class DriverBasedKillSwitchManager(
    INDivertKillSwitchManager nDivertKillSwitchManager,
    ILogger<DriverBasedKillSwitchManager> logger,
    ISettingsManager settings,
    IDerpServersRepository derpServersRepository) : IDriverBasedKillSwitchManager
{
    private readonly INDivertKillSwitchManager _nDivertKillSwitchManager = nDivertKillSwitchManager;
    private readonly ILogger<DriverBasedKillSwitchManager> _logger = logger;
    private readonly ISettingsManager _settings = settings;
    private readonly IDerpServersRepository _derpServersRepository = derpServersRepository;

    public bool IsEnabled => _nDivertKillSwitchManager.IsEnabled();

    public void Enable(string[] appsToWhitelist,
                       string[] interfacesToWhitelist,
                       bool forceUpdateKillSwitch,
                       bool disableAllowIncomingConnection)
    {
        try
        {
            // An enable is skipped when the native switch is already on, unless the caller forces
            // it. A forced call reapplies the whitelist and server list over the active switch.
            if (!forceUpdateKillSwitch && _nDivertKillSwitchManager.IsEnabled())
            {
                _logger.LogInformation("Internet KillSwitch is already enabled; skipping enable");
                return;
            }

            _logger.LogInformation(forceUpdateKillSwitch ? "Reapplying KillSwitch" :
                "Disabling internet by enabling KillSwitch");

            // The server list is fetched on every actual enable, so a reapply picks up the
            // repository's current entries.
            var derpList = _derpServersRepository.Get(20);
            // Both conditions must hold for incoming connections to be allowed. With
            // disableAllowIncomingConnection true, the result is false and the settings call is
            // skipped by short-circuit. With it false and the setting true, the result is true.
            var allowIncomingConnections = !disableAllowIncomingConnection && _settings.GetAllowIncomingConnection();

            // ToArray passes copies of the caller's arrays. A null array throws here, and the
            // catch below handles it.
            _nDivertKillSwitchManager.Enable(appsToWhitelist.ToArray(), interfacesToWhitelist.ToArray(), derpList,
                                             allowIncomingConnections);
        }
        catch (Exception exception)
        {
            _logger.LogErrorReport(new KillSwitchException("Failed to enable internet KillSwitch.", exception),
                "Failed to enable internet KillSwitch");
            // After a failed enable, Disable checks IsEnabled again and turns the switch off only
            // if it reports on.
            Disable();
        }
    }

    public void Disable()
    {
        try
        {
            // The early return avoids calling native Disable when nothing is active.
            if (!_nDivertKillSwitchManager.IsEnabled())
            {
                _logger.LogInformation("Internet KillSwitch is already disabled; skipping disable");
                return;
            }

            _logger.LogInformation("Enabling internet by disabling KillSwitch");
            _nDivertKillSwitchManager.Disable();
        }
        catch (Exception exception)
        {
            _logger.LogErrorReport(new KillSwitchException("Failed to disable internet KillSwitch", exception),
                "Failed to disable internet KillSwitch");
        }
    }
}
