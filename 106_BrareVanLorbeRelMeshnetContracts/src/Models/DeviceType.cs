/*
 * Device kinds; Unknown through Ios match MeshnetOsType numerically, and AndroidTv adds 6.
 */
namespace BrareVan.LorbeRel.Meshnet.Contracts.Models
{
    public enum DeviceType
    {
        Unknown,
        Windows,
        MacOs,
        Linux,
        Android,
        Ios,
        AndroidTv
    }
}
