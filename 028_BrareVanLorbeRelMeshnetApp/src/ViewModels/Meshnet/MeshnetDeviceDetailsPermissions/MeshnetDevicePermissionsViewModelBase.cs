/*
 * Shared base for the permission view models. It holds the device being shown and an IsAvailable
 * flag that starts true and notifies only when the value actually changes.
 */
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.DependencyInjection;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Lists;
using BrareVan.LorbeRel.Meshnet.Contracts.Interfaces;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Models;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.MeshnetDeviceDetailsPermissions;

internal abstract class MeshnetDevicePermissionsViewModelBase : Screen
{
    public MeshnetDeviceModel Device
    {
        get => _device;
        set => Set(ref _device, value);
    }
    
    /// <summary>
    /// Starting from MeshnetDeviceModel.Empty() rather than null lets derived can-execute
    /// predicates and observers read Device members before a real device is assigned.
    /// </summary>
    private MeshnetDeviceModel _device = MeshnetDeviceModel.Empty();

    public bool IsAvailable
    {
        get => _isAvailable;
        set
        {
            if (_isAvailable == value)
            {
                return;
            }

            _isAvailable = value;
            NotifyOfPropertyChange(nameof(IsAvailable));
        }
    }

    private bool _isAvailable = true;
}
