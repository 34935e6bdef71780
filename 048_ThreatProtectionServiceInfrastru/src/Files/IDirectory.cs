/*
 * Abstracts directory creation and existence checks behind an injectable interface.
 */
using System.IO;

namespace ThreatProtectionService.Infrastructure.Files;

public interface IDirectory
{
    public DirectoryInfo CreateDirectory(string path);
    public bool Exists(string path);
}
