/*
 * Mutable settings contract: the driver file path and whether to release the driver after each
 * action.
 */
namespace BrareVan.Liberation.PacketDivert.Models
{
    public interface IPacketDivertManagerConfiguration
    {
        bool ReleaseDriverAfterEveryAction { get; set; }

        string DriverSysPath { get; set; }
    }
}
