using System.Collections.Generic;
using PrineVan;
using FileInfo = PrineVan.FileInfo;
using Result = PrineVan.Result;
using ScanResult = PrineVan.ScanResult;

namespace ThreatProtectionService.PrineVan.FileProtection;

/// <summary>
/// Receives the engine's file protection callbacks.
/// </summary>
public interface IFileProtectionCallbackHandler
{
    bool AutoDeleteMaliciousFileEnabled { set; }
    bool QuarantineEnabled { set; }

    void OnScanStart(FileInfo fileInfo);
    MalwareAction OnMalwareDetected(FileInfo fileInfo, List<ScanResult> scanResults);
    void OnMalwareDeleted(FileInfo fileInfo, Result result);
    void OnScanEnd(FileInfo fileInfo, List<ScanResult> scanResults);
    void OnSystemScanCompleted(SystemScanProgress finalStats, Result result);
    void OnSystemScanProgress(SystemScanProgress progress);
    void Reset();
}
