/*
 * Reads kill switch settings on demand and terminates each configured app through the process
 * terminator when the switch is enabled, not paused and has at least one app. The pause flag lives
 * only in this instance's memory and is toggled by Pause and Unpause; nothing here persists it.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Liberation.OS.Processing;
using LorbeRel.Service.Contracts.Interfaces.Settings;

namespace LorbeRel.Service.KillSwitch;

public class KillSwitchSettingsManager : IKillSwitchSettingsManager
{
    private readonly ISettingsManager _settingsManager;
    private readonly IProcessTerminator _processTerminator;
    private readonly ILogger<KillSwitchSettingsManager> _logger;

    public KillSwitchSettingsManager(
        ISettingsManager settingsManager,
        IProcessTerminator processTerminator,
        ILogger<KillSwitchSettingsManager> logger)
    {
        _settingsManager = settingsManager;
        _processTerminator = processTerminator;
        _logger = logger;
    }

    public bool IsPaused { get; private set; } = false;

    public void TerminateAppsIfEnabled()
    {
        // Settings are fetched on every call, so changed settings take effect on the next trigger.
        var killSwitchSettings = _settingsManager.GetKillSwitchSettings();

        if (!IsKillSwitchActive(killSwitchSettings)) return;

        foreach (var app in killSwitchSettings.Apps)
        {
            _logger.LogInformation("App kill switch triggered for ({AppType}) {AppName}{ArgsInfo}",
                app.AppType,
                app.Name,
                string.IsNullOrWhiteSpace(app.StartupArgs) ? string.Empty : $" with args: {app.StartupArgs}");

            // The app type goes through KillSwitchMapper, which throws for unsupported values; the
            // exception leaves the loop, so later apps in the list are not terminated.
            _processTerminator.Terminate(new AppInfo(app.Name, app.Path, app.StartupArgs, KillSwitchMapper.Map(app.AppType)));
        }
    }

    public void Pause()
    {
        _logger.LogInformation("Pausing app kill switch");

        IsPaused = true;
    }

    public void Unpause()
    {
        _logger.LogInformation("Unpausing app kill switch");

        IsPaused = false;
    }

    /// <summary>
    /// Checks run in the order enabled, paused, apps present, and only the first failing check is
    /// logged as the reason.
    /// </summary>
    private bool IsKillSwitchActive(Contracts.Models.KillSwitchSettings killSwitchSettings)
    {
        if (!killSwitchSettings.IsEnabled)
        {
            _logger.LogInformation("App kill switch is inactive: disabled.");
            return false;
        }

        if (IsPaused)
        {
            _logger.LogInformation("App kill switch is inactive: paused.");
            return false;
        }

        if (killSwitchSettings.Apps.Length < 1)
        {
            _logger.LogInformation("App kill switch is inactive: no apps are selected.");
            return false;
        }

        return true;
    }
}
