using System.Reflection;
using BrareVan.LorbeRel.Common.Results;
using BrareVan.LorbeRel.Meshnet.App.Infrastructure;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Models;
using BrareVan.LorbeRel.Meshnet.Contracts.Messages;
using BrareVan.LorbeRel.Meshnet.Contracts.Models;
using BrareVan.LorbeRel.Meshnet.Contracts.Settings;
using BrareVan.MelranexDrop.Common;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;
using Autofac;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Interfaces;
using BrareVan.LorbeRel.Meshnet.App.UIServices.MelranexDrop;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing.Events;
using BrareVan.LorbeRel.Meshnet.Contracts.Interfaces;
using BrareVan.MelranexDrop;
using BrareVan.MelranexDrop.Core.Logging;
using BrareVan.MelranexDrop.Entities.Sessions;
using BrareVan.MelranexDrop.MelranexDropWrap;
using BrareVan.MelranexDrop.Utilities;
using LorbeRel.Core.Interfaces.ToastNotifications;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Service.Contracts.Models.Settings.Analytics;

namespace BrareVan.LorbeRel.Meshnet.App.Tests;

public class MeshnetDevicesTests
{
    // The meshnet HTTP API (an outside host) answers only the mesh map; the peer key store takes the keys.
    public class Api : DispatchProxy
    {
        public static MeshnetMap Map = new();
        protected override object? Invoke(MethodInfo? method, object?[]? args) => method!.Name switch
        {
            "GetPeers" => Task.FromResult(Result.Ok(Map)),
            "UpdatePeers" or "UpdatePeer" => null,
            _ => throw new NotSupportedException(method.Name)
        };
    }

    private sealed class Options<T>(T value) : IOptionsMonitor<T>
    {
        public T CurrentValue => value;
        public T Get(string? name) => value;
        public IDisposable? OnChange(Action<T, string?> listener) => null;
    }

    private static MeshnetMapPeer Peer(string name, string ip) =>
        new() { Hostname = name + ".melranex", Identifier = name, Addresses = [ip], Os = "windows", PeerAllowsSendFiles = true };

    [Test]
    public async Task DeviceList_ShowsThisDeviceAndItsPeers_AndFollowsPeerUpdates()
    {
        Api.Map = new MeshnetMap { Hostname = "me.melranex", Addresses = ["100.64.0.1"], Peers = [Peer("alpha", "100.64.0.2"), Peer("beta", "100.64.0.3")] };
        var repository = new MeshnetDeviceRepository(
            DispatchProxy.Create<IMeshnetApiClient, Api>(),
            DispatchProxy.Create<IPersistentMeshnetKeysProvider, Api>(),
            DispatchProxy.Create<IPeerKeyRepository, Api>(),
            NullLogger<MeshnetDeviceRepository>.Instance,
            new Options<MeshnetSettings>(null!),
            new Options<MeshnetFeatureConfig>(new MeshnetFeatureConfig()));
        var list = new MeshnetDeviceModelList(repository);
        var itemsChanged = 0;
        list.CollectionItemsChanged += (_, _) => itemsChanged++;

        Assert.That((await repository.GetMeshMap()).Success);
        await list.Handle(new MeshnetPeersUpdated(), CancellationToken.None);

        Assert.That(list.Current.DeviceIp, Is.EqualTo("100.64.0.1"));
        Assert.That(list.Current.IsCurrent && list.Current.IsOnline);
        Assert.That(list.Select(x => x.DeviceIp), Is.EqualTo(new[] { "100.64.0.2", "100.64.0.3" }));
        Assert.That(list.Select(x => x.IsOnline), Is.All.False);

        var alpha = (await repository.GetDevices()).Single(x => x.Identifier == "alpha");
        alpha.IsOnline = true;
        await list.Handle(new MeshnetPeersUpdated(alpha), CancellationToken.None);

        Assert.That(list.Single(x => x.Identifier == "alpha").IsOnline);
        Assert.That(itemsChanged, Is.EqualTo(1));
    }
}

public class FileSharingTests
{
    // The desktop hosts around the file-sharing service: meshnet is on, this device has its
    // address, peers are not auto-accepted; the in-process event bus records what is published.
    public class Host : DispatchProxy
    {
        public string Ip = "", Dir = "";
        public readonly List<object> Published = [];
        protected override object? Invoke(MethodInfo? method, object?[]? args) => method!.Name switch
        {
            "GetMeshnetState" => Task.FromResult(MeshnetState.On),
            "AllowMelranexDropListenerPermissions" or "SendFileTransferNotification" or "PermissionReceivingFiles" => Task.FromResult(MeshnetReturnStatus.Success),
            "Create" => new CommunityToolkit.Mvvm.Input.AsyncRelayCommand((Func<CancellationToken, Task>)args![1]!),
            "get_CurrentMeshnetUser" => new MeshnetUser("me.melranex", Ip, ""),
            "GetDevices" => Task.FromResult(Array.Empty<MeshnetDevice>()),
            "GetDeviceByIp" or "RemoveNotification" => null,
            "GetDownloadsLocation" => Task.FromResult(Path.Combine(Dir, "downloads")),
            "Get" => new global::LorbeRel.Service.Contracts.Models.Settings.Analytics.AnalyticsSettings(Dir, false),
            "Publish" or "PublishAsync" => Record(args![0]!),
            _ => throw new NotSupportedException(method.Name)
        };

        private Task Record(object message)
        {
            lock (Published) Published.Add(message);
            return Task.CompletedTask;
        }
    }

    private sealed class Options<T>(T value) : IOptionsMonitor<T>
    {
        public T CurrentValue => value;
        public T Get(string? name) => value;
        public IDisposable? OnChange(Action<T, string?> listener) => null;
    }

    private static (MelranexDropService Service, ITransfersEntities History, Host Host) Side(string ip, string dir)
    {
        var builder = new Autofac.ContainerBuilder();
        builder.RegisterModule<BrareVan.MelranexDrop.AutoFacRegister.MelranexDropModule>();
        var container = builder.Build();
        T Proxy<T>() where T : class { var p = DispatchProxy.Create<T, Host>(); ((Host)(object)p).Ip = ip; ((Host)(object)p).Dir = dir; return p; }
        var facade = Proxy<IEventFacade>();
        var history = container.Resolve<ITransfersEntities>();
        var service = new MelranexDropService(
            new UIServices.Meshnet.MeshnetAvailabilityChecker(new Options<MeshnetFeatureConfig>(new MeshnetFeatureConfig())),
            container.Resolve<IMelranexDropManagerClient>(), Proxy<IMeshnetDeviceRepository>(), container.Resolve<IMelranexDropLogging>(),
            Proxy<IMeshnetUserConfigStore>(), facade, history, Proxy<IAnalyticsSettingsProvider>(), Proxy<IMeshnetManager>(),
            Proxy<IActionCenterNotificationManager>(), NullLoggerFactory.Instance, Proxy<INetworkAdapterInformationService>(),
            new Options<MeshnetFeatureConfig>(new MeshnetFeatureConfig()), new Options<SharedFeatureConfig>(new SharedFeatureConfig { FileSharingChangeDownloadsLocationEnabled = true }));
        return (service, history, (Host)(object)facade);
    }

    private static async Task<T> WaitFor<T>(Func<T?> probe)
    {
        for (var i = 0; i < 100; i++)
        {
            if (probe() is { } value) return value;
            await Task.Delay(50);
        }
        throw new TimeoutException();
    }

    // A peer's file-transfer engine (the stand-in for the native library, reached by address).
    private sealed class Peer : uniffi.dalrofen.EventCallback, uniffi.dalrofen.Logger
    {
        public readonly List<uniffi.dalrofen.EventKind> Events = new();
        public void OnEvent(uniffi.dalrofen.Event @event) { lock (Events) Events.Add(@event.kind); }
        public void OnLog(uniffi.dalrofen.LogLevel level, string msg) { }
        public uniffi.dalrofen.LogLevel Level() => uniffi.dalrofen.LogLevel.Info;
    }

    [Test]
    public async Task A_file_is_received_from_a_peer_and_one_sent_to_it_with_the_bytes_copied_and_the_history_kept()
    {
        var dir = Directory.CreateTempSubdirectory().FullName;
        Environment.SetEnvironmentVariable(global::BrareVan.Liberation.Configuration.ApplicationPaths.RootEnvironmentVariable, dir);
        var me = Side("127.0.0.22", dir);
        await me.Service.Start();
        Assert.That(me.Host.Published.OfType<MelranexDropStarted>(), Is.Not.Empty);
        var peer = new Peer();
        using var engine = new uniffi.dalrofen.StandInDalroFen(peer, null!, peer);
        engine.Start("127.0.0.21", new uniffi.dalrofen.Config(5, 1000, "", false, dir, 0, 0, 3, 1000));
        var offered = Path.Combine(dir, "notes.txt");
        await File.WriteAllTextAsync(offered, "shared over meshnet");

        engine.NewTransfer("127.0.0.22", [new uniffi.dalrofen.TransferDescriptor.Path(offered)]);
        var session = await WaitFor(() => { lock (me.Host.Published) return me.Host.Published.OfType<FileShareRequestedEvent>().Select(x => x.TransferSession).FirstOrDefault(); });
        await me.Service.AcceptTransfers([new BrareVan.MelranexDrop.AcceptTransferInfo(session.SessionId, session.GetFiles().Select(f => f.Id).ToArray())]);
        var received = Path.Combine(dir, "downloads", "notes.txt");
        await WaitFor(() => { lock (peer.Events) return peer.Events.OfType<uniffi.dalrofen.EventKind.FileUploaded>().FirstOrDefault(); });
        Assert.That(await File.ReadAllTextAsync(received), Is.EqualTo("shared over meshnet"));

        var reply = Path.Combine(dir, "reply.txt");
        await File.WriteAllTextAsync(reply, "thanks");
        var sent = await me.Service.SendFiles("127.0.0.21", [reply]);
        var request = await WaitFor(() => { lock (peer.Events) return peer.Events.OfType<uniffi.dalrofen.EventKind.RequestReceived>().FirstOrDefault(); });
        engine.DownloadFile(request.transferId, request.files[0].id, Path.Combine(dir, "peer"));
        await WaitFor(() => File.Exists(Path.Combine(dir, "peer", "reply.txt")) ? "copied" : null);
        Assert.That(await File.ReadAllTextAsync(Path.Combine(dir, "peer", "reply.txt")), Is.EqualTo("thanks"));
        Assert.That(me.History.GetAllSessions().Select(x => (x.Peer, x.Direction)), Is.SupersetOf(new[] { ("127.0.0.21", InOut.In), ("127.0.0.21", InOut.Out) }));
        Assert.That(me.History.GetSession(sent!.Value), Is.Not.Null);
        await me.Service.Stop();
        Directory.Delete(dir, true);
    }

    [Test]
    public async Task Turning_off_receiving_files_from_a_peer_rejects_the_files_it_is_sending()
    {
        var dir = Directory.CreateTempSubdirectory().FullName;
        Environment.SetEnvironmentVariable(global::BrareVan.Liberation.Configuration.ApplicationPaths.RootEnvironmentVariable, dir);
        var me = Side("127.0.0.24", dir);
        await me.Service.Start();
        var peer = new Peer();
        using var engine = new uniffi.dalrofen.StandInDalroFen(peer, null!, peer);
        engine.Start("127.0.0.23", new uniffi.dalrofen.Config(5, 1000, "", false, dir, 0, 0, 3, 1000));
        var offered = Path.Combine(dir, "notes.txt");
        await File.WriteAllTextAsync(offered, "shared over meshnet");
        engine.NewTransfer("127.0.0.24", [new uniffi.dalrofen.TransferDescriptor.Path(offered)]);
        await WaitFor(() => { lock (me.Host.Published) return me.Host.Published.OfType<FileShareRequestedEvent>().Select(x => x.TransferSession).FirstOrDefault(); });

        var permissions = new ViewModels.OldMeshnet.MeshnetDeviceDetailsPermissions.OldMeshnetDeviceFileSharingPermissionsViewModel(
            DispatchProxy.Create<IMeshnetServiceDevices, Host>(), (IEventFacade)(object)me.Host, DispatchProxy.Create<ViewModels.Meshnet.Utilities.IMeshnetDocumentationUrlsHandler, Host>(),
            new UIServices.Meshnet.MeshnetAvailabilityChecker(new Options<MeshnetFeatureConfig>(new MeshnetFeatureConfig())), DispatchProxy.Create<BrareVan.UI.Commands.ICommandFactory, Host>(),
            NullLogger<ViewModels.OldMeshnet.MeshnetDeviceDetailsPermissions.OldMeshnetDeviceFileSharingPermissionsViewModel>.Instance)
        { Device = new(new MeshnetDevice("peer", "peer.melranex", "peer", "127.0.0.23", default) { AllowPeerSendFiles = true }) };
        await ((Caliburn.Micro.IActivate)permissions).ActivateAsync();
        await permissions.ToggleFileSharingPermissionCommand.ExecuteAsync(null);
        CancelAllTransfersEvent cancel;
        lock (me.Host.Published) cancel = me.Host.Published.OfType<CancelAllTransfersEvent>().Single();
        await me.Service.Handle(cancel, CancellationToken.None);

        await WaitFor(() => { lock (peer.Events) return peer.Events.OfType<uniffi.dalrofen.EventKind.FileRejected>().FirstOrDefault(); });
        await me.Service.Stop();
        Directory.Delete(dir, true);
    }

    // A file-tree node as the transfer tree's check boxes see it.
    private sealed class Node : System.ComponentModel.INotifyPropertyChanged
    {
        private bool? _isChecked;
        public bool? IsChecked { get => _isChecked; set { _isChecked = value; PropertyChanged?.Invoke(this, new(nameof(IsChecked))); } }
        public System.Collections.ObjectModel.ObservableCollection<object>? Children { get; init; }
        public event System.ComponentModel.PropertyChangedEventHandler? PropertyChanged;
    }

    [Test]
    public void Files_added_to_the_tree_and_then_cleared_are_no_longer_reported_as_checked()
    {
        var root = new Node { Children = [] };
        var descriptors = new Views.FileSharing.Behaviors.TreeViewHelpers.HierarchyPropertyDescriptors { new() { TargetType = typeof(Node) } };
        var synchronizer = new Views.FileSharing.Behaviors.TreeViewHelpers.TreeNodeAutoSynchronizer<object>(root,
            new(new Views.FileSharing.Behaviors.TreeViewHelpers.TreeNodeDescriptorRegistry(descriptors)));
        object[] checkedItems = [];
        synchronizer.CheckedItemsChanged = items => checkedItems = items;
        synchronizer.Start();

        root.Children.Add(new Node { IsChecked = true });
        Assert.That(checkedItems, Has.Length.EqualTo(2));
        root.Children.Clear();

        Assert.That(checkedItems, Is.Empty);
    }

    [Test]
    public void A_checked_file_under_two_folders_leaves_each_folder_partly_checked()
    {
        var shared = new Node { IsChecked = false };
        var first = new Node { IsChecked = false, Children = [shared, new Node { IsChecked = false }] };
        var second = new Node { IsChecked = false, Children = [shared, new Node { IsChecked = false }] };
        var root = new Node { IsChecked = false, Children = [first, second] };
        var descriptors = new Views.FileSharing.Behaviors.TreeViewHelpers.HierarchyPropertyDescriptors { new() { TargetType = typeof(Node) } };
        var synchronizer = new Views.FileSharing.Behaviors.TreeViewHelpers.TreeNodeAutoSynchronizer<object>(root,
            new(new Views.FileSharing.Behaviors.TreeViewHelpers.TreeNodeDescriptorRegistry(descriptors)));
        synchronizer.Start();

        shared.IsChecked = true;

        Assert.That(new[] { first.IsChecked, second.IsChecked }, Is.All.Null);
    }
}
