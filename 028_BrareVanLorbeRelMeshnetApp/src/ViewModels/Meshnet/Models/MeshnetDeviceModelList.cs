using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Meshnet.App.Collections;
using BrareVan.LorbeRel.Meshnet.Contracts.Interfaces;
using BrareVan.LorbeRel.Meshnet.Contracts.Messages;
using BrareVan.LorbeRel.Meshnet.Contracts.Models;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Models;

/// <summary>
/// The mesh peers of the device repository as models, kept in step with the service: an empty
/// <see cref="MeshnetPeersUpdated"/> reloads the whole list (and this machine, <see cref="Current"/>),
/// one naming peers updates those in place and raises <see cref="CollectionItemsChanged"/>.
/// </summary>
internal class MeshnetDeviceModelList : SynchronizedObservableCollection<MeshnetDeviceModel>, IEventHandler<MeshnetPeersUpdated>
{
    private readonly IMeshnetDeviceRepository _repository;

    public MeshnetDeviceModelList(IMeshnetDeviceRepository repository)
    {
        _repository = repository;
    }

    public MeshnetDeviceModel Current { get; private set; } = MeshnetDeviceModel.Empty();

    public event EventHandler? CollectionItemsChanged;

    public MeshnetDeviceModel? FirstWithIp(string deviceIp) => this.FirstOrDefault(x => x.DeviceIp == deviceIp);

    public async Task Handle(MeshnetPeersUpdated notification, CancellationToken cancellationToken)
    {
        if (notification.Peers.Length > 0)
        {
            foreach (var peer in notification.Peers)
            {
                this.FirstOrDefault(x => x.Device.Identifier == peer.Identifier)?.Update(peer);
            }

            CollectionItemsChanged?.Invoke(this, EventArgs.Empty);
            return;
        }

        var devices = await _repository.GetDevices().ConfigureAwait(false);
        var user = _repository.CurrentMeshnetUser;
        Current = new MeshnetDeviceModel(new MeshnetDevice(user.IpAddress, user.MagicDns, user.Nickname ?? string.Empty, user.IpAddress, DeviceType.Windows), true);
        ReplaceRange(devices.Select(x => new MeshnetDeviceModel(x)));
    }
}
