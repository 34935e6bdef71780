/*
 * Shows the details of one mesh device and hosts three permission child screens for file sharing,
 * traffic routing and remote access. The constructor conducts the children with this screen.
 * SetDevice then pushes one device model into the title, the Device property and every child, so
 * the child views stay in step with the parent. UnlinkDevice hands the current device to the
 * shared device handler with the flag true; the device list screen passes false instead. As a
 * breadcrumb, it exposes a settable parent crumb that raises a change notification only when the
 * reference really changes.
 */
using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using RalsaFen.Controls.Controls.Navigation;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.OldMeshnet.MeshnetDeviceDetailsPermissions;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Models;
using LorbeRel.Shared;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.OldMeshnet;

internal class OldMeshnetDeviceDetailsViewModel : Caliburn.Micro.Screen, IBreadcrumb
{
    private readonly IMeshnetDeviceHandler _meshnetDeviceHandler;
    private IBreadcrumb _parentCrumb;
    public MeshnetDeviceModel Device
    {
        get => _device;
        private set
        {
            Set(ref _device, value);
        }
    }

    public OldMeshnetDevicePermissionsViewModelBase[] Items { get; }

    public IBreadcrumb ParentCrumb
    {
        get
        {
            return _parentCrumb;
        }
        set
        {
            if (object.Equals(_parentCrumb, value))
            {
                return;
            }

            _parentCrumb = value;
            this.NotifyOfPropertyChange("ParentCrumb");
        }
    }

    /// <summary>
    /// Starts as MeshnetDeviceModel.Empty() instead of null, so bindings on Device have a value
    /// before SetDevice is first called.
    /// </summary>
    private MeshnetDeviceModel _device = MeshnetDeviceModel.Empty();

    public string Title
    {
        get
        {
            return _title;
        }
        set
        {
            if (string.Equals(_title, value, StringComparison.Ordinal))
            {
                return;
            }

            _title = value;
            this.NotifyOfPropertyChange("Title");
        }
    }

    private string _title = string.Empty;

    public OldMeshnetDeviceDetailsViewModel(
        OldMeshnetDeviceRemoteAccessPermissionsViewModel meshnetRemoteAccessPermission,
        OldMeshnetDeviceTrafficRoutingPermissionsViewModel meshnetDeviceTrafficRoutingPermissions,
        OldMeshnetDeviceFileSharingPermissionsViewModel meshnetDeviceFileSharingPermissions,
        IMeshnetDeviceHandler meshnetDeviceHandler)
    {
        // This array order, not the constructor parameter order, is the order Items exposes: file
        // sharing first, then traffic routing, then remote access.
        Items =
        [
            meshnetDeviceFileSharingPermissions,
                meshnetDeviceTrafficRoutingPermissions,
                meshnetRemoteAccessPermission
        ];

        // ConductWith ties each child's activation, deactivation and closing to this screen's
        // lifecycle.
        Items.ForEach(x => x.ConductWith(this));
        _meshnetDeviceHandler = meshnetDeviceHandler;
    }

    public async Task UnlinkDevice()
    {
        await _meshnetDeviceHandler.UnlinkDevice(Device, true);
    }

    public void SetDevice(MeshnetDeviceModel device)
    {
        Title = device.DeviceDisplayName;
        Device = device;
        // Every child receives the same device instance that was just assigned to Device.
        Items.ForEach(x => x.Device = device);
    }
}
