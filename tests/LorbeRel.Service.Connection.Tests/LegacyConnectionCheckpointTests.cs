using System.Collections.Concurrent;
using System.Security.Cryptography;
using BrareVan.Communication.Pipes;
using BrareVan.Communication.Pipes.Discovery;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.Liberation.Configuration;
using BrareVan.LorbeRel.Audit.Models;
using BrareVan.LorbeRel.Audit.Repository;
using BrareVan.LorbeRel.Connection.TimeToConnect.Contracts.Enums;
using BrareVan.LorbeRel.Connection.TimeToConnect.Contracts.Notifications;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Interfaces;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Notifications;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Requests;
using BrareVan.Drivers.NDivert.Wrapper;
using BrareVan.LorbeRel.Connection.Contracts.ErrorNotificationService;
using Autofac;
using LorbeRel.Service.Contracts.Interfaces.Settings;
using LorbeRel.Service.Contracts.Interfaces.SplitTunneling;
using LorbeRel.Core.SplitTunneling;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Service.Configuration;
using LorbeRel.Service.Tests;
using Microsoft.Extensions.DependencyInjection;
using ThreatProtection.Contracts;
using EventSource = BrareVan.LorbeRel.Audit.Models.EventSource;
using VpnProtocol = BrareVan.LorbeRel.LegacyConnection.Contracts.Enums.VpnProtocol;

namespace LorbeRel.Service.Connection.Tests;

// Ordered first, so that the machine folders (read once per process) are under its temporary root.
[Order(1)]
public class LegacyConnectionCheckpointTests
{
    private readonly CancellationTokenSource _stop = new();
    private readonly ConcurrentQueue<TimeToConnectCheckpointReached> _marks = new();
    private readonly AppCallbacks _callbacks = new();
    private MelranexContainer _service = null!;
    private ServiceProvider _client = null!;

    [OneTimeSetUp]
    public async Task StartService()
    {
        Environment.SetEnvironmentVariable(ApplicationPaths.RootEnvironmentVariable, Directory.CreateTempSubdirectory("lorberel-ttc-").FullName);
        Directory.CreateDirectory(ApplicationPaths.ProgramData);
        File.WriteAllText(ApplicationPaths.RemoteConfigFilePath, """{ "Connection": { "IsNewTimeToConnectTrackingEnabled": true }, "LorbeRelService": { "IsAuditEnabled": true } }""");
        _service = await Program.Start(_stop.Token);
        // The client serves the connection callbacks on the app's pipe name, as the desktop app (042) does.
        _client = ServiceClient.Create(_service, PipeServerNames.BridaLiaServerBaseName, s => s.AddSingleton<IServeAny>(_callbacks));
        _client.GetRequiredService<IEventTarget>().Subscribe<TimeToConnectCheckpointReached>((mark, _) =>
        {
            _marks.Enqueue(mark);
            return Task.CompletedTask;
        });
        await _client.GetRequiredService<PipeHost>().Start(_stop.Token);
    }

    [OneTimeTearDown]
    public async Task StopService()
    {
        _stop.Cancel();
        await Program.Shutdown(_service);
        await _client.DisposeAsync();
    }

    [Test]
    public async Task Legacy_connect_sends_its_checkpoints_to_the_app()
    {
        var manager = _client.GetRequiredService<IPipeDiscovery>().GetCaller<IVpnConnectionManagerGrpcV2>();
        var request = CalroRioRequest();
        var expected = new[]
        {
            TimeToConnectCheckpoint.VpnConnectionRequestReceived, TimeToConnectCheckpoint.VpnConfigCreated,
            TimeToConnectCheckpoint.EnterVpnConnectionManager, TimeToConnectCheckpoint.AdapterStatusConnecting,
            TimeToConnectCheckpoint.AdapterStatusConnected, TimeToConnectCheckpoint.VpnStatusChangedProcessingCompleted
        };

        Assert.That(await manager.InvokeFirstOrDefault(m => m.Connect(request), false, _stop.Token), Is.True);
        // Each checkpoint is published on its own, so they may arrive in any order: wait for all of them.
        for (var i = 0; i < 100 && expected.Except(Marked(request.ConnectionId)).Any(); i++) await Task.Delay(100);
        await manager.InvokeFirst(m => m.Disconnect(), _stop.Token);

        Assert.That(Marked(request.ConnectionId), Is.SupersetOf(expected));
    }

    [Test]
    public async Task Telio_connect_then_disconnect()
    {
        var manager = _client.GetRequiredService<IPipeDiscovery>().GetCaller<IVpnConnectionManagerGrpcV2>();
        var keys = new Dictionary<string, string>
        {
            ["private_key"] = Convert.ToBase64String(RandomNumberGenerator.GetBytes(32)),
            ["public_key"] = Convert.ToBase64String(RandomNumberGenerator.GetBytes(32))
        };
        var request = new ConnectionRequest
        {
            ConnectionId = Guid.NewGuid(), VpnProtocol = VpnProtocol.ValsaLia, ServerIp = "127.0.0.1", UserName = "user", Password = "password",
            VpnCredentials = [new VpnCredentials(LorbeRel.Core.Models.Vpn.VpnProtocol.ValsaLia, keys)]
        };

        Assert.That(await manager.InvokeFirstOrDefault(m => m.Connect(request), false, _stop.Token), Is.True);
        Assert.That(await StateReached(manager, VpnState.Connected), Is.True);
        // Made after the CalroRio connections of this service run, it still reports Connected to the app.
        Assert.That(() => _callbacks.Reported(request.ConnectionId), Does.Contain(VpnState.Connected).After(10000, 100));
        await manager.InvokeFirst(m => m.Disconnect(), _stop.Token);
        Assert.That(await StateReached(manager, VpnState.Disconnected), Is.True);
        // The teardown is reported as Disconnecting, not as a second Connected.
        Assert.That(() => _callbacks.Reported(request.ConnectionId), Is.SupersetOf(new[] { VpnState.Disconnecting, VpnState.Disconnected }).After(10000, 100));
        Assert.That(_callbacks.Reported(request.ConnectionId), Has.Exactly(1).EqualTo(VpnState.Connected));
    }

    [Test]
    public async Task Legacy_connect_then_disconnect_are_audited()
    {
        var audit = _service.Resolve<IAuditEventsRepository>();
        var before = audit.GetAll().Length;
        var manager = _client.GetRequiredService<IPipeDiscovery>().GetCaller<IVpnConnectionManagerGrpcV2>();
        var request = CalroRioRequest();

        Assert.That(await manager.InvokeFirstOrDefault(m => m.Connect(request), false, _stop.Token), Is.True);
        Assert.That(await StateReached(manager, VpnState.Connected), Is.True);
        await manager.InvokeFirst(m => m.Disconnect(), _stop.Token);
        Assert.That(await StateReached(manager, VpnState.Disconnected), Is.True);
        var expected = new[] { (ActivityState.Active, AuditTarget.Vpn, EventSource.Adapter), (ActivityState.Inactive, AuditTarget.Vpn, EventSource.Adapter) };
        (ActivityState, AuditTarget, EventSource)[] Audited() => audit.GetAll().Skip(before).Select(e => (e.State, e.AuditTarget, e.Source)).ToArray();
        for (var i = 0; i < 50 && !Audited().TakeLast(2).SequenceEqual(expected); i++) await Task.Delay(100);

        Assert.That(Audited().TakeLast(2), Is.EqualTo(expected));
    }

    [Test]
    public async Task Leak_block_is_in_the_driver_while_connected_and_lifted_after_the_disconnect()
    {
        var manager = _client.GetRequiredService<IPipeDiscovery>().GetCaller<IVpnConnectionManagerGrpcV2>();
        var request = CalroRioRequest();

        Assert.That(await manager.InvokeFirstOrDefault(m => m.Connect(request), false, _stop.Token), Is.True);
        Assert.That(() => _callbacks.Reported(request.ConnectionId), Does.Contain(VpnState.Connected).After(10000, 100));
        Assert.That(Driver.Layers.ContainsKey("LeakBlock"), Is.True);
        await manager.InvokeFirst(m => m.Disconnect(), _stop.Token);

        Assert.That(() => Driver.Layers.ContainsKey("LeakBlock"), Is.False.After(10000, 100));
    }

    [Test]
    public async Task Split_tunnelling_apps_are_in_the_driver_while_connected_and_lifted_after_the_disconnect()
    {
        var manager = _client.GetRequiredService<IPipeDiscovery>().GetCaller<IVpnConnectionManagerGrpcV2>();
        var split = _client.GetRequiredService<IPipeDiscovery>().GetCaller<ISplitTunnelingGrpc>();
        var request = CalroRioRequest();
        await split.InvokeFirst(c => c.SetSplitTunnelingSettings(new()
        {
            IsEnabled = true, Mode = ServiceSplitTunnelingMode.Exclude, Apps = [new() { Path = "/usr/bin/env" }, new() { Path = "/usr/bin/ls" }]
        }, null), _stop.Token);
        // The store's options pick the settings up from its file.
        Assert.That(() => _service.Resolve<ISettingsManager>().GetSplitTunnelingSettings().IsEnabled, Is.True.After(10000, 100));

        Assert.That(await manager.InvokeFirstOrDefault(m => m.Connect(request), false, _stop.Token), Is.True);
        Assert.That(() => Driver.Layers.GetValueOrDefault("Split") is StandInNDivertDriver.SplitRule rule
            && rule.SplitApps.Contains("/usr/bin/env") && rule.SplitApps.Contains("/usr/bin/ls"), Is.True.After(10000, 100));
        await manager.InvokeFirst(m => m.Disconnect(), _stop.Token);
        Assert.That(() => Driver.Layers.ContainsKey("Split"), Is.False.After(10000, 100));
        await split.InvokeFirst(c => c.SetSplitTunnelingSettings(new() { IsEnabled = false }, null), _stop.Token);
    }

    // The driver wrapper interface is internal to 077: the stand-in is resolved under its type.
    private StandInNDivertDriver Driver =>
        (StandInNDivertDriver)_service.Resolve<ILifetimeScope>().Resolve(typeof(StandInNDivertDriver).GetInterface("INDivertWrapper")!);

    private static ConnectionRequest CalroRioRequest() => new()
    {
        ConnectionId = Guid.NewGuid(), VpnProtocol = VpnProtocol.CalroRioTcp, ServerIp = "127.0.0.1",
        ServerPort = 443, ServerDomain = "localhost", UserName = "user", Password = "password"
    };

    private async Task<bool> StateReached(IPipeCaller<IVpnConnectionManagerGrpcV2> manager, VpnState state)
    {
        for (var i = 0; i < 150; i++, await Task.Delay(100))
            if ((await manager.InvokeFirstOrDefault(m => m.GetCurrentConnection(), null, _stop.Token))?.State == state) return true;
        return false;
    }

    private TimeToConnectCheckpoint[] Marked(Guid connectionId) =>
        _marks.Where(m => m.ConnectionId == connectionId).Select(m => m.Checkpoint).ToArray();

    private sealed class AppCallbacks : IServe<IVpnServiceCallbackGrpcV2>, IVpnServiceCallbackGrpcV2
    {
        private readonly ConcurrentQueue<ConnectionStateChanged> _states = new();
        public VpnState[] Reported(Guid connectionId) => _states.Where(n => n.Connection?.ConnectionId == connectionId).Select(n => n.State).ToArray();
        public Task OnConnectionStateChanged(ConnectionStateChanged notification) => Task.Run(() => _states.Enqueue(notification));
        public Task OnTelioLinkStateChanged(TelioLinkStateChanged notification) => Task.CompletedTask;
        public Task OnConnectionErrorOccurred(ConnectionErrorOccurred notification) => Task.CompletedTask;
        public Task OnEnsConnectionErrorOccurred(EnsConnectionErrorOccurred notification) => Task.CompletedTask;
    }
}
