/*
 * Destinations meshnet views can navigate to, including the main view.
 */
namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet;

internal enum NavigationType
{
    FileShare,
    DeviceLinking,
    DevicePermissions,
    Main
}
