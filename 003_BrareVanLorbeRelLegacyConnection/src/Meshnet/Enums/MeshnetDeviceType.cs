/*
 * Device platforms, with Unknown pinned to 0 as the default.
 */
namespace BrareVan.LorbeRel.LegacyConnection.Common.Meshnet.Enums;

public enum MeshnetDeviceType
{
    Unknown = 0,
    /// <summary>
    /// Windows is 1, and later members count up from it.
    /// </summary>
    Windows,
    MacOs,
    Android,
    Ios,
    Linux
}
