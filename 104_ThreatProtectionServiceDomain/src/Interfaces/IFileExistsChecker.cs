/*
 * Abstracts the file-existence check used to confirm that a deletion worked.
 */
namespace ThreatProtectionService.Domain.Interfaces;

public interface IFileExistsChecker
{
    bool FileExists(string filePath);
}
