using ThreatProtectionService.Core.Models.FileActivity;

namespace ThreatProtectionService.Core.Interfaces;

public interface IFileProtection : IThreatProtectionService
{
    Task Start(FileProtectionSettings fpSettings, string accessToken);
    Task<string> LibraryVersion();
    void SetDeepScanStatus(bool enabled);
    void UnquarantineFile(Guid id, string restoreFolderPath, bool overwrite = false);
    void DeleteQuarantinedFile(Guid id);
    void StartSystemScan(string scanPath);
    void StopSystemScan();
}
