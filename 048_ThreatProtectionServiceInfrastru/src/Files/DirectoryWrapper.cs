/*
 * Passes directory creation and existence checks straight to System.IO.Directory behind the
 * IDirectory interface.
 */
using System.IO;

namespace ThreatProtectionService.Infrastructure.Files;

public sealed class DirectoryWrapper : IDirectory
{
    public DirectoryInfo CreateDirectory(string path)
    {
        return Directory.CreateDirectory(path);
    }

    public bool Exists(string path)
    {
        return Directory.Exists(path);
    }
}
