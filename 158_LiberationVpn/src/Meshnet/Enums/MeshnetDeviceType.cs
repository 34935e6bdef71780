/*
 * Names the platforms a meshnet device can run on, with Unknown as the zero and default value.
 */
namespace Liberation.Vpn.Meshnet.Enums
{
    public enum MeshnetDeviceType
    {
        Unknown,
        Windows,
        MacOs,
        Android,
        Ios,
        Linux
    }
}
