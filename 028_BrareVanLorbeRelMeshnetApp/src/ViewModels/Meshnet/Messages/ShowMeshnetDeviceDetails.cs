/*
 * Immutable in-process notification that carries the meshnet device whose details should be shown;
 * the device is fixed at construction, and a default-constructed instance holds no device.
 */
using System.Diagnostics.CodeAnalysis;
using MediatR;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Models;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Messages;

[SuppressMessage("GeneratedCode", "Makes internal code usable accros remote scenes, do not delete!")]
internal readonly struct ShowMeshnetDeviceDetails : IBaseEvent, INotification
{
    public ShowMeshnetDeviceDetails(MeshnetDeviceModel device) => Device = device;

    public MeshnetDeviceModel Device { get; }
}
