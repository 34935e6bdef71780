using Microsoft.Extensions.Logging;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;
using BrareVan.LorbeRel.ThreatProtection.UI.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Notifications;
using ThreatProtection.Contracts.FileProtection;

namespace BrareVan.LorbeRel.ThreatProtection.UI.FileProtection.SystemScan;

/// <summary>
/// Shows the result toast when the TP service reports a finished system scan: all clear, or how
/// many threats it found.
/// </summary>
internal sealed class SystemScanCompleteNotifier : IDisposable
{
    private static readonly SystemScanWarning Completed = new("SystemScanCompleteToast", "protect_scan_complete_toast");

    private readonly IEventTarget _eventTarget;
    private readonly IDispatcher _dispatcher;
    private readonly SystemScanWarningNotifier _notifier;
    private readonly ILogger<SystemScanCompleteNotifier> _logger;

    public SystemScanCompleteNotifier(
        IEventTarget eventTarget,
        IDispatcher dispatcher,
        SystemScanWarningNotifier notifier,
        ILogger<SystemScanCompleteNotifier> logger)
    {
        _eventTarget = eventTarget;
        _dispatcher = dispatcher;
        _notifier = notifier;
        _logger = logger;
        _eventTarget.Subscribe<SystemScanCompleted>(OnCompleted);
    }

    public void Dispose() => _eventTarget.Unsubscribe<SystemScanCompleted>(OnCompleted);

    private Task OnCompleted(SystemScanCompleted completed)
    {
        _logger.LogInformation("System scan completed, {MalwareFound} threats found", completed.MalwareFound);
        _dispatcher.BeginInvoke(() => _notifier.Show(Completed, CreateToast(completed.MalwareFound)).SafeIgnore(_logger));
        return Task.CompletedTask;
    }

    /// <summary>A count of exactly 1 takes the singular heading, any other count above 0 the plural one.</summary>
    internal static SystemScanWarningToastViewModel CreateToast(ulong malwareFound) => malwareFound switch
    {
        0 => new(ThreatProtectionTranslationKeys.ProtectSystemScanCompleteAllClearHeading,
            ThreatProtectionTranslationKeys.ProtectSystemScanCompleteAllClearSubHeading),
        1 => new(ThreatProtectionTranslationKeys.ProtectSystemScanCompleteThreatFoundSingularHeading,
            ThreatProtectionTranslationKeys.ProtectSystemScanCompleteThreatsFoundSubHeading),
        _ => new(ThreatProtectionTranslationKeys.ProtectSystemScanCompleteThreatsFoundPluralHeading,
            ThreatProtectionTranslationKeys.ProtectSystemScanCompleteThreatsFoundSubHeading),
    };
}
