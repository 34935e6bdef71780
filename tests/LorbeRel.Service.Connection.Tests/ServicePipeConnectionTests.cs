using System.Collections.Concurrent;
using System.Reflection;
using BrareVan.Communication.Pipes;
using BrareVan.Communication.Pipes.Client;
using BrareVan.Communication.Pipes.Encryption;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.Communication.Pipes.Server;
using BrareVan.LorbeRel.Connection.Contracts.Communication;
using BrareVan.LorbeRel.Infrastructure.States;
using BrareVan.LorbeRel.Security.Contracts.Connection;
using LorbeRel.Service.Configuration;
using Microsoft.Extensions.DependencyInjection;
using ThreatProtection.Contracts;

namespace LorbeRel.Service.Connection.Tests;

/// <summary>
/// The service started as its program starts it; a client on the service's pipe sends the commands
/// the desktop app sends (042's VpnConnectionControllerV2) and the service's new flow runs them.
/// </summary>
public class ServicePipeConnectionTests
{
    private static readonly Type Program = typeof(MelranexContainer).Assembly.GetType("LorbeRel.Service.Program")!;

    private static object? Call(string method, params object[] args) =>
        Program.GetMethod(method, BindingFlags.NonPublic | BindingFlags.Static)!.Invoke(null, args);

    [Test]
    public async Task Client_asks_the_service_to_connect_then_disconnect()
    {
        using var stop = new CancellationTokenSource();
        var start = (Task<MelranexContainer>)Call("Start", stop.Token)!;
        var service = await start;
        var registry = service.Resolve<IStateRegistry>();
        var states = new ConcurrentQueue<string>();
        registry.Subscribe("connection.flow.state", _ => { states.Enqueue(registry.Get("connection.flow.state")); return Task.CompletedTask; });
        await using var client = new ServiceCollection().AddLogging().AddPipeDefaultTrust()
            .AddPipes(new PipeServerSettings { ServerNamePublic = new PipePublicName(PipeServerNames.BridaLiaServerBaseName) },
                new PipeClientSettings { PipeNamesObserved = [new PipePublicName(PipeServerNames.WindowsServiceServerBaseName)] })
            .AddSingleton(service.Resolve<IKeyStorage>())
            .BuildServiceProvider();
        // The app answers the service's credentials query (148's VpnServiceCredentialsQueryHandler).
        client.GetRequiredService<IQuery>().TryRegister<GetVpnServiceCredentials, VpnServiceCredentials>(
            _ => Task.FromResult(new VpnServiceCredentials("user", "password")));
        await client.GetRequiredService<PipeHost>().Start(stop.Token);
        var events = client.GetRequiredService<IEventSource>();

        await events.Publish(new ConnectToVpnCommand(), e => e.LastException, stop.Token);
        await WaitFor(() => states.Contains("Connected"));
        await events.Publish(new DisconnectFromVpnCommand(), e => e.LastException, stop.Token);
        await WaitFor(() => states.LastOrDefault() == "Disconnected");
        stop.Cancel();
        await (Task)Call("Shutdown", service)!;

        Assert.That(states.First(), Is.EqualTo("Connecting"));
    }

    private static async Task WaitFor(Func<bool> condition)
    {
        for (var i = 0; i < 300 && !condition(); i++) await Task.Delay(100);
        Assert.That(condition(), Is.True);
    }
}
