using System.Reflection;
using System.Security.Cryptography;
using BrareVan.Communication.Pipes;
using BrareVan.Communication.Pipes.Client;
using BrareVan.Communication.Pipes.Discovery;
using BrareVan.Communication.Pipes.Encryption;
using BrareVan.Communication.Pipes.Server;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Enums;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Interfaces;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Requests;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Service.Configuration;
using Microsoft.Extensions.DependencyInjection;
using ThreatProtection.Contracts;
using VpnProtocol = BrareVan.LorbeRel.LegacyConnection.Contracts.Enums.VpnProtocol;

namespace LorbeRel.Service.Connection.Tests;

/// <summary>
/// The service started as its program starts it; a client on the app's pipe makes the legacy connect call with
/// the ValsaLia protocol, and the legacy flow (041) runs 108's TelioManager through the telio stand-in.
/// </summary>
[Order(2)]
public class LegacyTelioTunnelTests
{
    private static readonly Type Program = typeof(MelranexContainer).Assembly.GetType("LorbeRel.Service.Program")!;

    private static object? Call(string method, params object[] args) =>
        Program.GetMethod(method, BindingFlags.NonPublic | BindingFlags.Static)!.Invoke(null, args);

    private readonly CancellationTokenSource _stop = new();
    private MelranexContainer _service = null!;
    private ServiceProvider _client = null!;

    [OneTimeSetUp]
    public async Task StartService()
    {
        _service = await (Task<MelranexContainer>)Call("Start", _stop.Token)!;
        _client = new ServiceCollection().AddLogging().AddPipeDefaultTrust()
            .AddPipes(new PipeServerSettings { ServerNamePublic = new PipePublicName(PipeServerNames.BridaLiaServerBaseName) },
                new PipeClientSettings { PipeNamesObserved = [new PipePublicName(PipeServerNames.WindowsServiceServerBaseName)] })
            .AddSingleton(_service.Resolve<IKeyStorage>())
            .BuildServiceProvider();
        await _client.GetRequiredService<PipeHost>().Start(_stop.Token);
    }

    [OneTimeTearDown]
    public async Task StopService()
    {
        _stop.Cancel();
        await (Task)Call("Shutdown", _service)!;
        await _client.DisposeAsync();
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
        await manager.InvokeFirst(m => m.Disconnect(), _stop.Token);
        Assert.That(await StateReached(manager, VpnState.Disconnected), Is.True);
    }

    private async Task<bool> StateReached(IPipeCaller<IVpnConnectionManagerGrpcV2> manager, VpnState state)
    {
        for (var i = 0; i < 150; i++, await Task.Delay(100))
            if ((await manager.InvokeFirstOrDefault(m => m.GetCurrentConnection(), null, _stop.Token))?.State == state) return true;
        return false;
    }
}
