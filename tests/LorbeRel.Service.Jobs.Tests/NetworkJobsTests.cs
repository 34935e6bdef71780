using System.Collections.Concurrent;
using System.Text;
using BrareVan.Liberation.OS.Crypto;
using LorbeRel.Core.Meshnet;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Infrastructure.Api;
using BrareVan.Communication.Pipes;
using BrareVan.Communication.Pipes.Discovery;
using BrareVan.Communication.Pipes.Server;
using BrareVan.Liberation.Configuration;
using BrareVan.Liberation.Network.Firewall.WindowsFirewallComponents;
using BrareVan.Liberation.Network.Native;
using BrareVan.LorbeRel.Meshnet.Contracts.Messages;
using BrareVan.LorbeRel.Meshnet.Contracts.Models;
using BrareVan.LorbeRel.NetworkConfiguration.Commands;
using BrareVan.LorbeRel.NetworkConfiguration.Routes;
using LorbeRel.Service.Configuration;
using LorbeRel.Service.Tests;
using LorbeRel.ServiceProxy.Meshnet;
using LorbeRel.ServiceProxy.NetworkAdapter;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Enums;
using LorbeRel.ServiceProxy.Settings;
using Microsoft.Extensions.DependencyInjection;
using ThreatProtection.Contracts;

namespace LorbeRel.Service.Jobs.Tests;

public class NetworkJobsTests
{
    private readonly CancellationTokenSource _stop = new();
    private string _root = null!;
    private MelranexContainer _service = null!;
    private ServiceProvider _client = null!;
    private readonly MeshnetCallbacks _callbacks = new();

    [OneTimeSetUp]
    public async Task StartService()
    {
        _root = Directory.CreateTempSubdirectory("lorberel-network-").FullName;
        Environment.SetEnvironmentVariable(ApplicationPaths.RootEnvironmentVariable, _root);
        Directory.CreateDirectory(ApplicationPaths.ProgramData);
        File.WriteAllText(ApplicationPaths.RemoteConfigFilePath, """{ "KillSwitch": { "IsPersistentKillSwitchAvailable": true } }""");
        _service = await Program.Start(_stop.Token);
        // The client serves the meshnet callbacks on the app's pipe name, as the desktop app (028) does.
        _client = ServiceClient.Create(_service, PipeServerNames.BridaLiaServerBaseName, s => s.AddSingleton<IServeAny>(_callbacks));
        await _client.GetRequiredService<PipeHost>().Start(_stop.Token);
    }

    [OneTimeTearDown]
    public async Task StopService()
    {
        _stop.Cancel();
        await Program.Shutdown(_service);
        await _client.DisposeAsync();
        Directory.Delete(_root, true);
    }

    [Test]
    public async Task Route_is_added_then_removed_through_the_command_runner()
    {
        var routes = _service.Resolve<IRouteManager>();
        var runner = (StandInCommandRunner)_service.Resolve<ICommandRunner>();

        Assert.That((await routes.SetRoute("10.8.0.0", "10.8.0.1", "255.255.0.0", "9")).IsSuccess, Is.True);
        Assert.That(runner.Routes, Does.Contain("10.8.0.0 255.255.0.0 10.8.0.1 if 9"));
        await routes.RemoveCustomAppliedRoutes("9");
        Assert.That(runner.Routes, Does.Not.Contain("10.8.0.0 255.255.0.0 10.8.0.1 if 9"));
    }

    [Test]
    public async Task Meshnet_is_enabled_set_up_with_a_peer_then_disabled_over_the_tunnel_pipe()
    {
        var meshnet = _client.GetRequiredService<IPipeDiscovery>().GetCaller<IMeshnetManagerTunnelGrpc>();
        Task<T> Ask<T>(Func<IMeshnetManagerTunnelGrpc, Task<T>> call) => meshnet.InvokeFirstOrDefault(call, default!, _stop.Token);

        Assert.That(await Ask(c => c.EnableMeshnet(1, "100.64.0.7", false, "user")), Is.EqualTo(MeshnetReturnStatus.Success));
        Assert.That(await Ask(c => c.GetMeshnetState()), Is.EqualTo(MeshnetState.Setup));
        // The map as the app passes it on: the API's JSON, encrypted with the map key of the app's own session.
        var json = """{"peers":[{"public_key":"cGVlcg==","identifier":"p1","hostname":"peer.test","ip_addresses":["100.64.0.8"]}]}""";
        var data = XorEncryptor.Encrypt(Encoding.UTF8.GetBytes(json), new RandomEncryptionSession().GeneratedKey);
        var map = new MeshnetMap { Addresses = ["100.64.0.7"], Dns = new() { Hosts = new() { ["peer.test"] = "100.64.0.8" } }, JsonResponse = XorString.BuildNew(data) };
        Assert.That(await Ask(c => c.Setup(map, [])), Is.EqualTo(MeshnetReturnStatus.Success));
        Assert.That(await Ask(c => c.GetMeshnetState()), Is.EqualTo(MeshnetState.On));
        // The adapter as the app asks for it to start file sharing: it holds the device's address now.
        var adapters = _client.GetRequiredService<IPipeDiscovery>().GetCaller<INetworkAdapterTypeInformationGrpc>();
        Assert.That(await adapters.InvokeFirstOrDefault(c => c.GetValsaliaAdapterState(), default, _stop.Token), Is.EqualTo(ValsaliaAdapterState.Ready));
        Assert.That(() => _callbacks.Peers, Does.Contain(new MeshnetPeerStatusChanged(VpnState.Connected, "peer.test")).After(10000, 100));
        // The service's own UDP rule in the Windows Firewall while meshnet is on (the leak guard's meshnet handler).
        Assert.That(() => StandInWindowsFirewall.Rules.Select(r => r.Name), Does.Contain("LorbeRel Meshnet Service").After(10000, 100));
        Assert.That(await Ask(c => c.DisableMeshnet()), Is.EqualTo(MeshnetReturnStatus.Success));
        Assert.That(await Ask(c => c.GetMeshnetState()), Is.EqualTo(MeshnetState.Off));
        Assert.That(() => _callbacks.States, Is.SupersetOf(new[] { MeshnetState.Setup, MeshnetState.On, MeshnetState.Off }).After(10000, 100));
        Assert.That(() => StandInWindowsFirewall.Rules.Select(r => r.Name), Does.Not.Contain("LorbeRel Meshnet Service").After(10000, 100));
    }

    [Test]
    public async Task Persistent_kill_switch_filters_are_held_by_the_filtering_engine_then_dropped()
    {
        var settings = _client.GetRequiredService<IPipeDiscovery>().GetCaller<ISettingsGrpc>();
        bool Allows(string app) => StandInWfpEngine.Filters.Any(f => f.Conditions.Any(c => c.Bytes is { } id && Encoding.Unicode.GetString(id) == app + "\0"));

        await settings.InvokeFirst(c => c.SetInternetKillSwitch(new() { IsEnabled = true, WhitelistedApps = ["/usr/bin/env", "/usr/bin/ls"] }), _stop.Token);
        Assert.That(() => Allows("/usr/bin/env") && Allows("/usr/bin/ls"), Is.True.After(10000, 100));

        await settings.InvokeFirst(c => c.SetInternetKillSwitch(new() { IsEnabled = false }), _stop.Token);
        Assert.That(() => Allows("/usr/bin/env") || Allows("/usr/bin/ls"), Is.False.After(10000, 100));
    }

    private sealed class MeshnetCallbacks : IServe<IMeshnetEventsCallbackGrpc>, IMeshnetEventsCallbackGrpc
    {
        public ConcurrentQueue<MeshnetPeerStatusChanged> Peers { get; } = new();
        public ConcurrentQueue<MeshnetState> States { get; } = new();
        public Task PeerStatusChangedGrpc(MeshnetPeerStatusChanged peerStatus) => Task.Run(() => Peers.Enqueue(peerStatus));
        public Task OnClientConnectedGrpc(string ipClient) => Task.CompletedTask;
        public Task OnClientDisconnectedGrpc(string ipClient) => Task.CompletedTask;
        public Task MeshnetStatusChangedGrpc(MeshnetState state) => Task.Run(() => States.Enqueue(state));
        public Task MeshnetSensReconnectGrpc(MeshnetSensReconnectEvent sensEvent) => Task.CompletedTask;
    }
}
