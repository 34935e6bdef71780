using ThreatProtection.Contracts.WebProtection;

namespace ThreatProtectionService.Core.Interfaces.WebMonitor;

/// <summary>
/// Tells the app while web protection runs that its history may have changed.
/// </summary>
public interface IWebProtectionHistoryProvider
{
    Task StartUpdateHistory(ManglerCategory[] manglerCategories, Func<ManglerCategory[], bool> statsHaveChanged, CancellationToken ct);
    void StopUpdateHistory();
}
