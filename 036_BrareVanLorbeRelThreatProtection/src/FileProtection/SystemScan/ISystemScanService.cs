using System.ComponentModel;
using System.Threading.Tasks;
using ThreatProtection.Contracts.FileProtection;

namespace BrareVan.LorbeRel.ThreatProtection.UI.FileProtection.SystemScan;

public interface ISystemScanService : INotifyPropertyChanged
{
    SystemScanState State { get; }
    SystemScanMessage Message { get; }
    ulong ScannedFilesCount { get; }
    bool IsStarting { get; }

    /// <summary>Returns false when the scan could not be started.</summary>
    Task<bool> Start();

    Task Stop();
}
