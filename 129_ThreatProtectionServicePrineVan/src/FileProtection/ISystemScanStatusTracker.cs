/*
 * Tracks a system scan's state: Start and Stop receive callbacks that start or cancel the native
 * scan, while progress and completion results are reported in.
 */
using ThreatProtection.Contracts.FileProtection;
using PrineVan;

using Result = PrineVan.Result;
namespace ThreatProtectionService.PrineVan.FileProtection;

public interface ISystemScanStatusTracker
{
    SystemScanState State { get; }

    void Start(System.Action nativeStart);
    void Stop(System.Action nativeCancel);
    void ReportProgress(SystemScanProgress scanProgress);
    void Complete(Result completed, SystemScanProgress scanProgress);
}
