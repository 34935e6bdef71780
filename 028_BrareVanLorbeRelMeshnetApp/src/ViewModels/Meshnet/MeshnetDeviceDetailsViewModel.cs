/*
 * Holds the details screen for a single meshnet device together with its three permission panels.
 * The constructor fixes the panels in the order file sharing, traffic routing, remote access, and
 * makes this screen their conductor so they follow its lifecycle. SetDevice must run before
 * UnlinkDevice can act on a real device. Until then Device is the empty placeholder. SetDevice is
 * also what pushes the chosen device into the title, this screen and each panel.
 */
using Caliburn.Micro;
using RalsaFen.Controls.Controls.Navigation;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.MeshnetDeviceDetailsPermissions;
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Models;
using LorbeRel.Shared;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet;

internal class MeshnetDeviceDetailsViewModel : Screen, IBreadcrumb
{
    private readonly IMeshnetDeviceHandler _meshnetDeviceHandler;
    private IBreadcrumb _parentCrumb;

    public MeshnetDeviceModel Device
    {
        get => _device;
        private set => Set(ref _device, value);
    }

    public MeshnetDevicePermissionsViewModelBase[] Items { get; }
    public IBreadcrumb ParentCrumb
    {
        get => _parentCrumb;
        set
        {
            if (Equals(_parentCrumb, value))
            {
                return;
            }

            _parentCrumb = value;
            NotifyOfPropertyChange(nameof(ParentCrumb));
        }
    }

    public string Title
    {
        get => _title;
        set
        {
            if (string.Equals(_title, value, StringComparison.Ordinal))
            {
                return;
            }

            _title = value;
            NotifyOfPropertyChange(nameof(Title));
        }
    }

    /// <summary>
    /// Starts from MeshnetDeviceModel.Empty() so Device is never null before SetDevice is called.
    /// </summary>
    private MeshnetDeviceModel _device = MeshnetDeviceModel.Empty();

    private string _title = string.Empty;

    public MeshnetDeviceDetailsViewModel(MeshnetDeviceRemoteAccessPermissionsViewModel meshnetRemoteAccessPermission,
        MeshnetDeviceTrafficRoutingPermissionsViewModel meshnetDeviceTrafficRoutingPermissions,
        MeshnetDeviceFileSharingPermissionsViewModel meshnetDeviceFileSharingPermissions,
        IMeshnetDeviceHandler meshnetDeviceHandler)
    {
        Items = new MeshnetDevicePermissionsViewModelBase[]
        {
            meshnetDeviceFileSharingPermissions,
            meshnetDeviceTrafficRoutingPermissions,
            meshnetRemoteAccessPermission
        };

        // ConductWith ties each panel's activation, deactivation and closing to this screen's own
        // lifecycle.
        Items.ForEach(x => x.ConductWith(this));

        _meshnetDeviceHandler = meshnetDeviceHandler;
    }

    public async Task UnlinkDevice()
    {
        // Passes true to the handler, while the device list passes false for the same action.
        await _meshnetDeviceHandler.UnlinkDevice(Device, true);
    }

    public void SetDevice(MeshnetDeviceModel device)
    {
        Title = device.DeviceDisplayName;
        Device = device;
        Items.ForEach(x => x.Device = device);
    }
}
