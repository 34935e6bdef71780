namespace ThreatProtectionService.Core.Models.FileScanner;

/// <summary>
/// Values are stored as given, with no check that the name, path or file name is non-empty.
/// </summary>
public class Browser
{
    public string Name { get; }
    public string Path { get; }
    public string FileName { get; }

    /// <summary>
    /// Contains information about browsers.
    /// </summary>
    /// <param name="name">Name of the browser.</param>
    /// <param name="path">Full path to main application folder.</param>
    /// <param name="fileName">Process of the main browser application.</param>
    public Browser(string name, string path, string fileName)
    {
        Name = name;
        Path = path;
        FileName = fileName;
    }
}
