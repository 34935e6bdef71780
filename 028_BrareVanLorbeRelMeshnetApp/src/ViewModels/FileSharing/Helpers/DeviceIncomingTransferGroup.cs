/*
 * Transfer heading for one remote device or peer, adding the device model and an UpdatedAt time
 * that notifies only on change; TransferGroupHelper keeps UpdatedAt at the newest item's creation
 * time.
 */
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Models;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing.Helpers;

internal class DeviceIncomingTransferGroup : CommonTransferGroup
{
    private DateTime _updatedAt;

    public DeviceIncomingTransferGroup(string key, MeshnetDeviceModel? device) : base(key)
    {
        Device = device;
    }
    
    public MeshnetDeviceModel? Device { get; }

    public DateTime UpdatedAt
    {
        get => _updatedAt;
        set
        {
            if (_updatedAt.Equals(value))
            {
                return;
            }

            _updatedAt = value;
            NotifyOfPropertyChange();
        }
    }
}
