/*
 * Declares driver install, uninstall and an installed check.
 */
namespace BrareVan.Liberation.NDivert.DriverManagement.Abstractions
{
    internal interface INDivertInstaller
    {
        bool IsDriverInstalled();
        void Install();
        void Uninstall();
    }
}
