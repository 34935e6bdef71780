/*
 * OS kinds with Unknown = 0 as the default; DeviceType adds AndroidTv.
 */
namespace BrareVan.LorbeRel.Meshnet.Contracts.Models
{
    public enum MeshnetOsType
    {
        Unknown,
        Windows,
        MacOs,
        Linux,
        Android,
        Ios
    }
}
