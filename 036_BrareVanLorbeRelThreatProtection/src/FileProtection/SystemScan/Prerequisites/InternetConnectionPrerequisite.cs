/*
 * Lets a system scan start only when the connection check reports the machine online; otherwise it
 * shows the no-internet warning toast and blocks the scan. The cancellation token goes only to the
 * online check.
 */
using BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Notifications;

namespace BrareVan.LorbeRel.ThreatProtection.UI.FileProtection.SystemScan.Prerequisites;

internal sealed class InternetConnectionPrerequisite : ISystemScanPrerequisite
{
    private readonly IInternetConnectionCheck _internetConnectionCheck;
    private readonly SystemScanWarningNotifier _notifier;

    public InternetConnectionPrerequisite(IInternetConnectionCheck internetConnectionCheck,
        SystemScanWarningNotifier notifier)
    {
        _internetConnectionCheck = internetConnectionCheck;
        _notifier = notifier;
    }

    public async Task<bool> Check(CancellationToken ct)
    {
        if (await _internetConnectionCheck.IsOnline(ct))
        {
            return true;
        }

        // The warning is awaited before returning false, so the toast is already up when the
        // preflight stops.
        await _notifier.Show(SystemScanWarning.NoInternet, SystemScanWarningToastViewModel.NoInternet());
        return false;
    }
}
