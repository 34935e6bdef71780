/*
 * Reads the system-scan battery level from the state registry. At the Stopping level it shows the
 * low-battery warning toast and reports the scan as blocked.
 */
using BrareVan.LorbeRel.Infrastructure.States;
using BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Notifications;
using ThreatProtection.Contracts.FileProtection;

namespace BrareVan.LorbeRel.ThreatProtection.UI.FileProtection.SystemScan.Prerequisites;

internal sealed class LowBatteryPrerequisite : ISystemScanPrerequisite
{
    private readonly IStateRegistry _stateRegistry;
    private readonly SystemScanWarningNotifier _notifier;

    public LowBatteryPrerequisite(
        IStateRegistry stateRegistry,
        SystemScanWarningNotifier notifier)
    {
        _stateRegistry = stateRegistry;
        _notifier = notifier;
    }

    /// <summary>
    /// Only the Stopping level blocks; any other level, low included, lets the scan start.
    /// </summary>
    public async Task<bool> Check(CancellationToken ct)
    {
        // The level is read from the registry on every call without awaiting, so the check
        // reflects the state at the moment the scan is requested.
        var batteryLevel = _stateRegistry.GetSystemScanBatteryLevel();
        if (batteryLevel != SystemScanBatteryLevel.Stopping)
        {
            return true;
        }

        await _notifier.Show(SystemScanWarning.LowBattery, SystemScanWarningToastViewModel.LowBattery());
        return false;
    }
}
