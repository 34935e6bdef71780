namespace LorbeRel.Core.Meshnet;

/// <summary>
/// Operating system of a meshnet peer; Unknown (0) is the default.
/// </summary>
public enum MeshnetOsType
{
    Unknown,
    Windows,
    MacOs,
    Linux,
    Android,
    Ios
}
