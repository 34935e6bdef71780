using System;
using System.Threading;
using System.Threading.Tasks;
using ThreatProtection.Contracts.FileProtection;

namespace ThreatProtectionService.PrineVan.FileProtection;

public interface IFileProtectionFeature : IPrineVanFeature<FileProtectionFeatureSettings>, IPrineVanFeature
{
    Task Start(string accessToken, FileProtectionFeatureSettings settings, CancellationToken ct);
    void SetDeepScan(bool enabled);
    void UnquarantineFile(Guid id, string restoreFolderPath, bool overwrite);
    void DeleteQuarantinedFile(Guid id);
    void DeleteHistoryEntry(Guid id);
    void ClearHistoryKeepingQuarantined();
    void StartSystemScan(string? scanPath);
    void StopSystemScan();
    FileActivityDetails[] GetMalwareHistory(int take, int skip);
    FileActivityDetails[] GetQuarantinedMalwareHistory(int take, int skip);
    int GetScannedMalwareCount(int daysRange);
    int GetQuarantinedMalwareCount();
    FileProtectionDailySummary[] GetDailySummaries(DateTime from, DateTime to);
}
