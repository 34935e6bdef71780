using System;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.Pipes;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Pipes;

namespace BrareVan.LorbeRel.ThreatProtection.UI.FileProtection;

public interface IFileProtectionApi
{
    Task<bool> IsStarted();
    Task<(bool success, global::ThreatProtection.Contracts.FileProtection.FileActivityDetails[] data)> GetHistory(int take, int skip);
    Task<(bool success, global::ThreatProtection.Contracts.FileProtection.FileActivityDetails[] data)> GetQuarantinedHistory(int take, int skip);
    Task<(bool success, global::ThreatProtection.Contracts.Ipc.Models.FileProtectionStatistics data)> GetStatistics(int scanLimitDays, CancellationToken ct = default);
    Task<(bool success, global::ThreatProtection.Contracts.FileProtection.FileProtectionDailySummary[] data)> GetDailySummary(DateTime dateFrom, DateTime dateTo, CancellationToken ct = default);
    Task<bool> Start(bool deepScanEnabled, string accessToken);
    Task<bool> Stop();
    Task<bool> SetDeepScanStatus(bool enable);
    Task<bool> ClearHistory();
    Task<bool> UnquarantineFile(global::ThreatProtection.Contracts.FileProtection.FileProtectionCommands.UnquarantineFile command);
    Task<bool> DeleteQuarantinedFile(global::ThreatProtection.Contracts.FileProtection.FileProtectionCommands.DeleteQuarantinedFile command);
    Task<bool> StartFullSystemScan();
    Task<bool> StopFullSystemScan();
    Task<bool> DeleteFileFromHistory(global::ThreatProtection.Contracts.FileProtection.FileProtectionCommands.DeleteFileFromHistory command);
}
