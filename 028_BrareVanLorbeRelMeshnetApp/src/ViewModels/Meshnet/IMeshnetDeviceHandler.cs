using System.Threading.Tasks;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Models;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet;

/// <summary>
/// Class for handling various interactions with a meshnet device from a UI standpoint.
/// </summary>
internal interface IMeshnetDeviceHandler
{
    /// <summary>
    /// Handles the user choice to remove a device.
    /// </summary>
    /// <param name="device">Device that is going to be removed.</param>
    /// <param name="redirectToMainWindow">Whether to close the current window and open the main window.</param>
    /// <returns><see cref="Task"/>.</returns>
    Task UnlinkDevice(MeshnetDeviceModel device, bool redirectToMainWindow);

    /// <summary>
    /// Handles the user choice to see device details.
    /// </summary>
    /// <param name="device">Device that has details.</param>
    /// <returns><see cref="Task"/>.</returns>
    Task ShowDeviceDetails(MeshnetDeviceModel device);

    /// <summary>
    /// Shows the rename form for a device.
    /// </summary>
    /// <param name="device">Device that can be renamed.</param>
    Task ShowMeshnetDeviceRenameForm(MeshnetDeviceModel device);
}
