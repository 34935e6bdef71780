/*
 * Mesh device platforms; Unknown is zero, so default values read as Unknown.
 */
namespace BrareVan.LorbeRel.Connection.Common.Meshnet.Enums;

public enum MeshnetDeviceType
{
    Unknown,
    Windows,
    MacOs,
    Android,
    Ios,
    Linux
}
