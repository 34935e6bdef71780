using System.Collections.Concurrent;
using System.Net;
using BrareVan.Communication.Pipes;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.Infrastructure.States;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace BrareVan.LorbeRel.Connection.Tests;

public class ConnectionFlowTests
{
    private sealed class RecordingStates : IStateRegistry
    {
        public readonly ConcurrentQueue<string> Flow = new();
        private readonly ConcurrentDictionary<string, string> _states = new();
        public string? Get(string key) => _states.GetValueOrDefault(key);
        public void Set(string key, string value, bool useKey = true)
        {
            _states[key] = value;
            if (key == "connection.flow.state") Flow.Enqueue(value);
        }
        public string? this[string key] { get => Get(key); set => Set(key, value!); }
        public IStateRegistry Subscribe(string key, Func<string, Task> handler) => this;
        public IStateRegistry Unsubscribe(string key, Func<string, Task> handler) => this;
        public IReadOnlyDictionary<string, string> States => _states;
    }

    // The service side of the pipe: answers the VPN credentials query only.
    private sealed class NoAnswers : IQuery
    {
        public bool TryRegisterDeferredContinuationOf<TRequest, TResult>() => false;
        private static TResult? Answer<TResult>() => (TResult?)(object?)(typeof(TResult) == typeof(BrareVan.LorbeRel.Security.Contracts.Connection.VpnServiceCredentials) ? new BrareVan.LorbeRel.Security.Contracts.Connection.VpnServiceCredentials("user", "pass") : null);
        public Task<TResult?> Query<TRequest, TResult>(TRequest data, QueryOptions options = default, CancellationToken ct = default) => Task.FromResult(Answer<TResult>());
        public Task<TResult?> Query<TRequest, TResult>(TRequest data, Func<PipeError, Exception> toException, QueryOptions options = default, CancellationToken ct = default) => Task.FromResult(Answer<TResult>());
        public bool TryRegister<TRequest, TResult>(Func<TRequest, Task<TResult?>> handler, CancellationToken ct = default) => false;
        public void Unregister<TRequest, TResult>() { }
    }

    [Test]
    public async Task Connect_request_goes_through_the_first_provider_to_Connected_and_disconnect_ends_Disconnected()
    {
        var states = new RecordingStates();
        var services = new ServiceCollection().AddLogging(b => b.AddSimpleConsole().SetMinimumLevel(LogLevel.Debug)).AddSingleton<IStateRegistry>(states).AddSingleton<IQuery, NoAnswers>();
        BrareVan.CalroRio.RegisterIoc.CalroRioModuleRegistrarExtensions.AddCalroRio(services);
        services.AddVpnConnectivity(new ConfigurationManager());
        await using var provider = services.BuildServiceProvider();
        var manager = provider.GetRequiredService<IConnectionManager>();

        await manager.Handle(new ConnectionRequest
        {
            Sequence = [new ConnectionInfo { IPAddress = IPAddress.Loopback, Port = 1194, Hostname = "localhost" }],
            ConnectEndlessly = false,
        });
        await WaitFor(() => states.Get("connection.flow.state") == "Connected");
        await manager.Disconnect();

        Assert.That(states.Flow.First(), Is.EqualTo("Connecting"));
        Assert.That(states.Flow, Does.Contain("Connected"));
        Assert.That(states.Flow.Last(), Is.EqualTo("Disconnected"));
    }

    private static async Task WaitFor(Func<bool> condition)
    {
        for (var i = 0; i < 100 && !condition(); i++) await Task.Delay(100);
        Assert.That(condition(), Is.True);
    }
}
