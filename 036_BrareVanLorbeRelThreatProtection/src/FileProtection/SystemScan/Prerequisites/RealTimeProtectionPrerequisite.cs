/*
 * Lets a scan start only when real-time protection is enabled and not paused; otherwise it shows a
 * warning toast whose TurnOn action resumes protection. While protection is paused, the paused
 * toast is closed so the warning takes its place. It is brought back when the warning closes, if
 * the pause is still running then.
 */
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.ThreatProtection.UI.Services;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Pause;
using BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Notifications;
using BrareVan.UI.Commands;

namespace BrareVan.LorbeRel.ThreatProtection.UI.FileProtection.SystemScan.Prerequisites;

internal sealed class RealTimeProtectionPrerequisite : ISystemScanPrerequisite
{
    private readonly IThreatProtectionUserSettingsManager _settingsManager;
    private readonly IProPauseTimer _pauseTimer;
    private readonly IProPausedToastNotifier _pausedToast;
    private readonly SystemScanWarningNotifier _notifier;
    private readonly ICommandFactory _commandFactory;
    private readonly ILogger<RealTimeProtectionPrerequisite> _logger;

    public RealTimeProtectionPrerequisite(
        IThreatProtectionUserSettingsManager settingsManager,
        IProPauseTimer pauseTimer,
        IProPausedToastNotifier pausedToast,
        SystemScanWarningNotifier notifier,
        ICommandFactory commandFactory,
        ILogger<RealTimeProtectionPrerequisite> logger)
    {
        _settingsManager = settingsManager;
        _pauseTimer = pauseTimer;
        _pausedToast = pausedToast;
        _notifier = notifier;
        _commandFactory = commandFactory;
        _logger = logger;
    }

    public async Task<bool> Check(CancellationToken ct)
    {
        if (_settingsManager.ThreatProtectionFeatureEnabled && !_pauseTimer.IsActive)
        {
            return true;
        }

        // The pause state is captured once, so the onClosed callback matches the state at warning
        // time. A feature that is merely disabled gets no callback.
        var paused = _pauseTimer.IsActive;
        if (paused)
        {
            await _pausedToast.Close();
        }

        await _notifier.Show(
            SystemScanWarning.RealTimeProtectionOff,
            toast: SystemScanWarningToastViewModel.RealTimeProtectionOff(_commandFactory.Create("TurnOn", TurnOn)),
            onClosed: paused ? BringBackPausedToast : null);
        return false;
    }

    /// <summary>
    /// The timer is checked again because the pause may have ended, or been stopped by TurnOn,
    /// while the warning was open. The show is not awaited, and failures are only logged.
    /// </summary>
    private void BringBackPausedToast()
    {
        if (_pauseTimer.IsActive)
        {
            _pausedToast.Show().SafeIgnore(_logger);
        }
    }

    /// <summary>
    /// Stops the pause first, then records the action and closes the warning, and enables the
    /// feature only if it is off. Both ways protection can be off are cleared.
    /// </summary>
    private async Task TurnOn(CancellationToken ct)
    {
        if (_pauseTimer.IsActive)
        {
            _pauseTimer.TimerStop();
        }

        await _notifier.ActedOn(SystemScanWarning.RealTimeProtectionOff, "protect_turn_on");

        if (!_settingsManager.ThreatProtectionFeatureEnabled)
        {
            await _settingsManager.SetThreatProtectionFeatureEnabled(true);
        }
    }
}
