using BrareVan.LorbeRel.ThreatProtection.UI.Extensions;
using BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Notifications;

namespace BrareVan.LorbeRel.ThreatProtection.UI.FileProtection.SystemScan.Prerequisites;

internal sealed partial class ScannerSettingsPrerequisite
{
    /// <summary>
    /// Passes when both scanners are on; otherwise warns about the one (or both) that is off.
    /// </summary>
    public async Task<bool> Check(CancellationToken ct)
    {
        var malware = _settingsManager.MalwareScannerEnabled;
        var vulnerability = _settingsManager.VulnerabilityScannerEnabled;
        if (malware && vulnerability)
        {
            return true;
        }

        await ((malware, vulnerability) switch
        {
            (false, false) => Warn(SystemScanWarning.ScannersOff, SystemScanWarningToastViewModel.ScannersOff, _navigator.NavigateToAntiMalwareTab),
            (false, _) => Warn(SystemScanWarning.MalwareScannerOff, SystemScanWarningToastViewModel.MalwareScannerOff, _navigator.NavigateToMalwareScanner),
            _ => Warn(SystemScanWarning.VulnerabilityScannerOff, SystemScanWarningToastViewModel.VulnerabilityScannerOff, _navigator.NavigateToVulnerabilityScanner),
        });
        return false;
    }
}
