/*
 * Runs the scan prerequisites one by one in a fixed order and reports success only when every one
 * passes, stopping at the first that fails.
 */
namespace BrareVan.LorbeRel.ThreatProtection.UI.FileProtection.SystemScan.Prerequisites;

internal sealed class SystemScanPreflight : ISystemScanPrerequisite
{
    private readonly ISystemScanPrerequisite[] _prerequisitesInOrder;

    public SystemScanPreflight(
        RealTimeProtectionPrerequisite realTimeProtection,
        ScannerSettingsPrerequisite scannerSettings,
        InternetConnectionPrerequisite internetConnection,
        LowBatteryPrerequisite lowBattery,
        FirstScanModalPrerequisite firstScanModal)
    {
        // Order matters: the first-scan modal is last, so it is shown only after the real-time
        // protection, scanner settings, internet and battery checks have all passed.
        _prerequisitesInOrder = [realTimeProtection, scannerSettings, internetConnection, lowBattery, firstScanModal];
    }

    public async Task<bool> Check(CancellationToken ct)
    {
        foreach (var prerequisite in _prerequisitesInOrder)
        {
            if (!await prerequisite.Check(ct))
            {
                return false;
            }
        }

        return true;
    }
}
