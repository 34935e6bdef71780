using PrineVan;
using ThreatProtection.Contracts.FileProtection;
using ThreatProtectionService.PrineVan.Configuration;
using Result = PrineVan.Result;

namespace ThreatProtectionService.PrineVan.Tests;

public class FileProtectionHistoryMapperTests
{
    private static FileProtectionScanEntry Malware(global::PrineVan.Action action, Result? lastError = null) => new()
    {
        Path = @"C:\Downloads\eicar.exe",
        ScanResult = global::PrineVan.ScanStatus.NgScanMalwareDetected,
        Action = action,
        LastOperationError = lastError,
        State = EntryState.StateFinished
    };

    [Test]
    public void MalwareEntryGivesActionFromEngineAndLastOperation()
    {
        Assert.That(Malware(global::PrineVan.Action.QuarantinedAction, Result.NgResErrorFileAlreadyInQuarantine).ToFileActivityDetails().Action, Is.EqualTo(FileAction.Removed));
        Assert.That(Malware(global::PrineVan.Action.CleanedAction, Result.NgResOkRestoreFromClean).ToFileActivityDetails().Action, Is.EqualTo(FileAction.Restored));
    }

    [Test]
    public void CleanEntryReportsNoActionAndCompletedScan()
    {
        var details = (Malware(global::PrineVan.Action.BlockedAction) with { ScanResult = global::PrineVan.ScanStatus.NgScanFinished }).ToFileActivityDetails();

        Assert.That((details.Action, details.Threat, details.Outcome), Is.EqualTo((FileAction.NoAction, ThreatType.Unknown, ScanOutcome.Completed)));
    }

    [Test]
    public void HourlyCountsAddUpPerLocalDay()
    {
        var noonUtc = new DateTimeOffset(2026, 3, 1, 12, 0, 0, TimeSpan.Zero);
        ulong Ns(DateTimeOffset t) => (ulong)(t - DateTimeOffset.UnixEpoch).Ticks * 100;

        var days = new[] { new FileProtectionHourlyStats(Ns(noonUtc), 2), new FileProtectionHourlyStats(Ns(noonUtc.AddHours(1)), 3) }
            .ToDailySummaries();

        Assert.That(days.Select(d => d.MalwareDetected), Is.EqualTo(new[] { 5 }));
    }
}
