using System.Reflection;
using BrareVan.Communication.InProcess;
using BrareVan.Communication.Pipes;
using BrareVan.Communication.Pipes.Discovery;
using BrareVan.Communication.Pipes.Encryption;
using BrareVan.LorbeRel.Meshnet.App.Infrastructure;
using BrareVan.LorbeRel.Meshnet.Service;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using BrareVan.LorbeRel.Meshnet.Contracts.Models;
using Telio = BrareVan.LorbeRel.LegacyConnection.Common.Meshnet.Enums;

namespace BrareVan.LorbeRel.Meshnet.App.Tests;

public class MeshnetServicePipeTests
{
    // The service's outside hosts (the telio meshnet adapter, keys, firewall) and the app's event bus.
    public class Host : DispatchProxy
    {
        public static readonly List<object> Published = [];
        protected override object? Invoke(MethodInfo? method, object?[]? args) => method!.Name switch
        {
            "Enable" => Task.FromResult(Telio.MeshnetReturnStatus.Success),
            "GetMeshnetState" => Task.FromResult(Telio.MeshnetState.Enabled),
            "GetPrivateKey" => Task.FromResult<string?>("private-key"),
            "GetBridaLiaProcess" => "bridalia.exe",
            "get_User" => new Security.Contracts.Models.Authentication.User(1, new("user", new(), null), "user", []),
            "get_CurrentMeshnetUser" => new MeshnetUser("me.melranex", "100.64.0.1", ""),
            "Publish" => Record(args![0]!),
            _ when method.ReturnType == typeof(void) => null,
            _ => throw new NotSupportedException(method.Name)
        };

        private static Task Record(object message)
        {
            lock (Published) Published.Add(message);
            return Task.CompletedTask;
        }
    }

    // Builds a class with its own services where given and the hosts' stand-in for every other interface.
    private sealed class Compose(IServiceProvider own) : IServiceProvider
    {
        public object? GetService(Type type) => own.GetService(type) ?? (type.IsInterface ? DispatchProxy.Create(type, typeof(Host)) : null);
    }

    private static ServiceProvider Endpoint(string prefix, string name, string observed, IKeyStorage keys, Func<IServiceProvider, IServeAny> serve) =>
        PipeEndpoint.Create(keys, prefix + name, prefix + observed).AddSingleton(serve).BuildServiceProvider();

    [Test]
    public async Task App_enables_meshnet_for_its_user_through_the_service_tunnel_and_follows_its_state_callback()
    {
        var prefix = $"brarevan\\test\\{Guid.NewGuid():N}\\";
        var keys = new SecureKeyStorage(new SameUserProcessTrust());
        using var stop = new CancellationTokenSource();
        MeshnetManagerService manager = null!;
        await using var service = Endpoint(prefix, "service", "app", keys, sp => ActivatorUtilities.CreateInstance<MeshnetManagerTunnel>(new Compose(sp),
            manager = ActivatorUtilities.CreateInstance<MeshnetManagerService>(new Compose(sp), new MeshnetConnectionManager(DispatchProxy.Create<LegacyConnection.Common.Meshnet.IMeshnetManager, Host>()))));
        await using var app = Endpoint(prefix, "app", "service", keys, sp => new MeshnetServiceClient(sp.GetRequiredService<IPipeDiscovery>(),
            DispatchProxy.Create<IEventFacade, Host>(), NullLogger<MeshnetServiceClient>.Instance));
        await service.GetRequiredService<PipeHost>().Start(stop.Token);
        await app.GetRequiredService<PipeHost>().Start(stop.Token);
        var tunnel = (MeshnetManagerTunnel)service.GetRequiredService<IServeAny>();
        var client = (MeshnetServiceClient)app.GetRequiredService<IServeAny>();

        // The app's meshnet manager names the signed-in user and this device's address (off Windows the user from the environment).
        var meshnet = ActivatorUtilities.CreateInstance<MeshnetManager>(new Compose(app), (Contracts.Interfaces.IMeshnetServiceClient)client);
        Assert.That(await meshnet.Enable(false), Is.EqualTo(MeshnetReturnStatus.Success));
        Assert.That(await client.GetState(), Is.EqualTo(MeshnetState.On));
        Assert.That(manager.MeshnetDeviceIP, Is.EqualTo("100.64.0.1"));

        await tunnel.Handle(new LegacyConnection.Contracts.Events.MeshnetStateEvent(Telio.MeshnetState.Enabled), CancellationToken.None);
        lock (Host.Published) Assert.That(Host.Published.Single(), Has.Property("State").EqualTo(MeshnetState.On));
    }
}
