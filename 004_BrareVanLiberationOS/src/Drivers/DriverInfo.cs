namespace BrareVan.Liberation.OS.Drivers;

using System;

public record DriverInfo
{
    public string Name { get; init; } = string.Empty;
    public string DisplayName { get; init; } = string.Empty;
    public string Group { get; init; } = string.Empty;
    public string ModuleName { get; init; } = string.Empty;
    /// <summary>
    ///  Driver's image path as stored in the service registry
    /// </summary>
    public string ImagePath { get; init; } = string.Empty;
    /// <summary>
    ///  Driver's system file path
    /// </summary>
    public string FilePath { get; init; } = string.Empty;
    /// <summary>
    /// Raw registry values; 0 when the value is missing or not a DWORD.
    /// </summary>
    public int Type { get; init; }
    public int Start { get; init; }
    /// <summary>
    /// Null when the driver file cannot be found.
    /// </summary>
    public Version FileVersion { get; init; }
    public Version ProductVersion { get; init; }
}
