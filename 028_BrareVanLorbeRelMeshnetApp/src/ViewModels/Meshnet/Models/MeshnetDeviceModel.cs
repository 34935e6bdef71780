using System.Net;
using CommunityToolkit.Mvvm.ComponentModel;
using BrareVan.LorbeRel.Meshnet.Contracts.Models;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Models;

/// <summary>
/// A mesh device as the screens bind to it: the service's <see cref="MeshnetDevice"/> plus whether
/// it is this machine. <see cref="Update"/> swaps in fresher data from the service and raises the
/// change for every derived property.
/// </summary>
internal partial class MeshnetDeviceModel : ObservableObject
{
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(DeviceIp), nameof(DeviceDisplayName), nameof(IsOnline), nameof(IsEmpty), nameof(Identifier), nameof(MagicDns), nameof(Nickname), nameof(IsLocal), nameof(AllowIncomingConnections), nameof(AllowPeerTrafficRouting), nameof(AllowPeerLocalNetworkAccess), nameof(AllowPeerSendFiles), nameof(PeerAllowsSendFiles), nameof(AlwaysAcceptFiles))]
    private MeshnetDevice _device;

    public MeshnetDeviceModel(MeshnetDevice device, bool isCurrent = false)
    {
        _device = device;
        IsCurrent = isCurrent;
    }

    public static MeshnetDeviceModel Empty() => new(new MeshnetDevice());

    public bool IsCurrent { get; }

    public bool IsEmpty => string.IsNullOrEmpty(Device.Identifier) && string.IsNullOrEmpty(Device.DeviceIp);

    public string DeviceIp => Device.DeviceIp;

    public string DeviceDisplayName => Device.GetDeviceDisplayName();

    public bool IsOnline => IsCurrent || Device.IsOnline;

    public string Identifier => Device.Identifier;

    public string MagicDns => Device.MagicDns;

    public string? Nickname => Device.Nickname;

    public bool IsLocal => Device.IsLocal;

    public bool AllowIncomingConnections => Device.AllowIncomingConnections;

    public bool AllowPeerTrafficRouting => Device.AllowPeerTrafficRouting;

    public bool AllowPeerLocalNetworkAccess => Device.AllowPeerLocalNetworkAccess;

    public bool AllowPeerSendFiles => Device.AllowPeerSendFiles;

    public bool PeerAllowsSendFiles => Device.PeerAllowsSendFiles;

    public bool AlwaysAcceptFiles => Device.AlwaysAcceptFiles;

    public bool HasValidIp() => IPAddress.TryParse(Device.DeviceIp, out _);

    public void Update(MeshnetDevice device) => Device = device;
}
