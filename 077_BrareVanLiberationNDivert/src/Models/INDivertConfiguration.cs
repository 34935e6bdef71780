/*
 * Declares a settable driver-release flag and the driver .sys path.
 */
namespace BrareVan.Liberation.NDivert.Models
{
    public interface INDivertConfiguration
    {
        bool ReleaseDriverAfterEveryAction { get; set; }

        string DriverSysPath { get; set; }
    }
}
