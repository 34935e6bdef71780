/*
 * Shows the first-system-scan modal once and lets the scan go ahead only if the user accepts it.
 * Later checks find the stored flag and pass without asking. The flag is a boolean kept under the
 * AntiMalware prefix of the threat-protection settings database.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Settings;
using BrareVan.Infrastructure.Settings.Configuration;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Interfaces;
using BrareVan.LorbeRel.ThreatProtection.UI.Views.Main.Protect;
using BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Protect;

namespace BrareVan.LorbeRel.ThreatProtection.UI.FileProtection.SystemScan.Prerequisites;

internal sealed class FirstScanModalPrerequisite : ISystemScanPrerequisite
{
    private readonly IDialogProvider _dialogProvider;
    private readonly ILogger<FirstScanModalPrerequisite> _logger;
    private readonly ISettings _antiMalwareSettings;

    public FirstScanModalPrerequisite(
        ISettings settings,
        IDialogProvider dialogProvider,
        ILogger<FirstScanModalPrerequisite> logger)
    {
        _dialogProvider = dialogProvider;
        _logger = logger;
        // The scoped store is created once, so the read in Check and the write after the dialog
        // use the same prefix.
        _antiMalwareSettings = settings.Create("threatProtectionSettingsDb", new SettingsPrefix("AntiMalware"));
    }

    public async Task<bool> Check(CancellationToken ct)
    {
        if (await _antiMalwareSettings.Get<bool>("FirstSystemScanModalShown"))
        {
            return true;
        }

        var result = await _dialogProvider.Show<
            FirstSystemScanModalView,
            FirstSystemScanModalViewModel,
            ConfirmationDialogResult>();

        // The flag is written whatever the user chose, so a declined modal is not shown again. The
        // write is not awaited, and a failure is only logged.
        _antiMalwareSettings.Write<bool>("FirstSystemScanModalShown", true).SafeIgnore(_logger);

        return result == ConfirmationDialogResult.Accept;
    }
}
