using System.Collections.Concurrent;
using BrareVan.Communication.Pipes;
using BrareVan.Communication.Pipes.Encryption;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.Connection.Contracts.Communication;
using BrareVan.LorbeRel.Infrastructure.States;
using BrareVan.LorbeRel.Security.Contracts.Connection;
using LorbeRel.Service.Configuration;
using LorbeRel.Service.Tests;
using Microsoft.Extensions.DependencyInjection;
using ThreatProtection.Contracts;

namespace LorbeRel.Service.Connection.Tests;

public class ServicePipeConnectionTests
{
    private readonly CancellationTokenSource _stop = new();
    private readonly ConcurrentQueue<string> _states = new();
    private MelranexContainer _service = null!;
    private ServiceProvider _client = null!;
    private VpnServiceCredentials? _credentials;

    [OneTimeSetUp]
    public async Task StartService()
    {
        _service = await Program.Start(_stop.Token);
        var registry = _service.Resolve<IStateRegistry>();
        // An empty value is the registry clearing the states of a process that ended, not a flow state.
        registry.Subscribe("connection.flow.state", _ =>
        {
            if (registry.Get("connection.flow.state") is { Length: > 0 } state) _states.Enqueue(state);
            return Task.CompletedTask;
        });
        _client = ServiceClient.Create(_service, PipeServerNames.BridaLiaServerBaseName);
        // As the app does (148's VpnServiceCredentialsQueryHandler), the credentials handler is registered before the pipe
        // host starts; without a signed-in user it throws, as the app's does.
        _client.GetRequiredService<IQuery>().TryRegister<GetVpnServiceCredentials, VpnServiceCredentials>(
            _ => Task.FromResult<VpnServiceCredentials?>(_credentials ?? throw new InvalidOperationException("No user signed in.")));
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
    public async Task Client_asks_the_service_to_connect_then_disconnect()
    {
        _credentials = new VpnServiceCredentials("user", "password");

        var states = await ConnectThenDisconnect();

        Assert.That(states, Is.EqualTo(new[] { "Connecting", "Connected", "Disconnecting", "Disconnected" }));
    }

    [Test]
    public async Task Without_credentials_from_the_app_the_flow_falls_through_to_the_stub_provider()
    {
        // CalroRio gets the app's error for want of a user, OpenVPN finds no config file here, "Stubby" is set to fail: "Stubby 2" connects.
        _credentials = null;

        var states = await ConnectThenDisconnect();

        Assert.That(states.Count(s => s == "Retrying"), Is.EqualTo(3));
        Assert.That(states.SkipWhile(s => s != "Connected"), Is.EqualTo(new[] { "Connected", "Disconnecting", "Disconnected" }));
    }

    private async Task<string[]> ConnectThenDisconnect()
    {
        _states.Clear();
        var events = _client.GetRequiredService<IEventSource>();
        await events.Publish(new ConnectToVpnCommand(), e => e.LastException, _stop.Token);
        await WaitFor(() => _states.Contains("Connected"));
        await events.Publish(new DisconnectFromVpnCommand(), e => e.LastException, _stop.Token);
        await WaitFor(() => _states.LastOrDefault() == "Disconnected");
        return _states.ToArray();
    }

    private static async Task WaitFor(Func<bool> condition)
    {
        for (var i = 0; i < 300 && !condition(); i++) await Task.Delay(100);
        Assert.That(condition(), Is.True);
    }
}
