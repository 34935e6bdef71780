/*
 * Shared base for device permission screens: holds the shown device, which starts as an empty
 * model rather than null, and an availability flag that starts true and notifies only when it
 * really changes.
 */
namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.OldMeshnet.MeshnetDeviceDetailsPermissions;

using Caliburn.Micro;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Models;

internal abstract class OldMeshnetDevicePermissionsViewModelBase : Screen
{
    public MeshnetDeviceModel Device
    {
        get => _device;
        set => Set(ref _device, value);
    }

    private MeshnetDeviceModel _device = MeshnetDeviceModel.Empty();

    public bool IsAvailable
    {
        get => field;
        set
        {
            if (field == value)
                return;

            field = value;
            NotifyOfPropertyChange();
        }
    } = true;
}
