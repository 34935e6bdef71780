/*
 * A thin layer over the file-protection API for history and quarantine operations, and each method
 * passes its arguments through unchanged. The two history queries drop the first element of the
 * tuple the API returns and give back only the item array. The command methods return the API's
 * task directly, without awaiting it.
 */
#nullable enable
using System.Threading.Tasks;
using ThreatProtection.Contracts.FileProtection;

namespace BrareVan.LorbeRel.ThreatProtection.UI.FileProtection;

internal class FileProtectionService : IFileProtectionService
{
    private readonly IFileProtectionApi _api;

    public FileProtectionService(IFileProtectionApi api)
    {
        _api = api;
    }

    public async Task<FileActivityDetails[]> GetFilteredHistory(int take, int skip)
    {
        var (_, items) = await _api.GetHistory(take, skip).ConfigureAwait(false);
        return items;
    }

    public async Task<FileActivityDetails[]> GetQuarantinedHistory(int take, int skip)
    {
        var (_, items) = await _api.GetQuarantinedHistory(take, skip).ConfigureAwait(false);
        return items;
    }

    public Task ClearFileHistory() => _api.ClearHistory();

    public Task<bool> UnquarantineFile(FileProtectionCommands.UnquarantineFile file) =>
        _api.UnquarantineFile(file);

    public Task DeleteQuarantinedFile(FileProtectionCommands.DeleteQuarantinedFile file) =>
        _api.DeleteQuarantinedFile(file);

    public Task DeleteFileFromHistory(FileProtectionCommands.DeleteFileFromHistory file) =>
        _api.DeleteFileFromHistory(file);
}
