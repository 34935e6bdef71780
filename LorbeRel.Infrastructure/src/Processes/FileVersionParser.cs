using System.Diagnostics;

namespace LorbeRel.Infrastructure.Processes;

/// <summary>
/// Reads the file version resource of a file; null when the file is missing or has no parsable version.
/// </summary>
public class FileVersionParser : IFileVersionParser
{
    public Version? GetFileVersion(string filePath)
    {
        if (!File.Exists(filePath))
            return null;

        var info = FileVersionInfo.GetVersionInfo(filePath);
        return Version.TryParse(info.FileVersion, out var version) ? version : null;
    }
}
