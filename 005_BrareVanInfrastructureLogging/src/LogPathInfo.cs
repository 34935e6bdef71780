namespace BrareVan.Infrastructure.Logging;

/// <summary>
/// Value equality means two infos with the same three strings map to the same fallback factory.
/// </summary>
public readonly record struct LogPathInfo(
    /// <summary>Path to log files.</summary>
    string LogPath,
    /// <summary>Application name in event log.</summary>
    string AppName,
    /// <summary>Name of the logging file.</summary>
    string FileName = "fallback");
