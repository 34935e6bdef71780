using System.Threading;

namespace ThreatProtectionService.Infrastructure.Files;

/// <summary>
/// Abstracts file existence, copy, delete and length checks, plus cancellable deletion of the files
/// in a folder that match a pattern.
/// </summary>
public interface IFile
{
    bool Exists(string path);
    void Copy(string sourceFileName, string destFileName);
    void Delete(string path);
    void DeleteFiles(string folderPath, string pattern, CancellationToken ct);
    long GetLength(string path);
}
