using System.Threading.Tasks;
using ThreatProtection.Contracts.FileProtection;

namespace BrareVan.LorbeRel.ThreatProtection.UI.FileProtection;

public interface IFileProtectionService
{
    Task<FileActivityDetails[]> GetFilteredHistory(int take, int skip);
    Task<FileActivityDetails[]> GetQuarantinedHistory(int take, int skip);
    Task ClearFileHistory();
    Task<bool> UnquarantineFile(FileProtectionCommands.UnquarantineFile file);
    Task DeleteQuarantinedFile(FileProtectionCommands.DeleteQuarantinedFile file);
    Task DeleteFileFromHistory(FileProtectionCommands.DeleteFileFromHistory file);
}
