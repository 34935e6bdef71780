/*
 * Keeps at most one connection flow running at a time, and builds each flow inside its own async
 * dependency-injection scope. Handle and Disconnect both take the same AsyncLock. As a result, a
 * new request first shuts down the previous flow and disposes its scope, and only then builds and
 * starts a replacement. The scope and flow are stored together in _currentFlow and torn down only
 * through ShutdownCurrentFlow. DisposeAsync goes through Disconnect, so disposing the manager
 * stops whatever flow is active.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Common.Concurrency;
using BrareVan.LorbeRel.Connection.Contracts.Flow;
using BrareVan.LorbeRel.Connection.Contracts.StateMachine;
using BrareVan.LorbeRel.Connection.Flow;
using BrareVan.LorbeRel.Connection.Providers.CalroRio.Extensions;
using BrareVan.LorbeRel.Connection.Providers.OpenVpn.Extensions;
using BrareVan.LorbeRel.Connection.StateEmitter;
using BrareVan.LorbeRel.Connection.StubProvider;

namespace BrareVan.LorbeRel.Connection;

using System.Linq;

internal class ConnectionManager : IConnectionManager, IAsyncDisposable
{
    private readonly ILogger _logger;
    private readonly IServiceProvider _serviceProvider;
    private readonly AsyncLock _flowLock = new AsyncLock();
    /// <summary>
    /// Null while idle. The scope is kept with its flow because the flow was resolved from that
    /// scope, and the scope must outlive the flow's shutdown.
    /// </summary>
    private (AsyncServiceScope Scope, IConnectionFlow Flow)? _currentFlow;

    public ConnectionManager(
        ILogger<ConnectionManager> logger,
        IServiceProvider serviceProvider)
    {
        _logger = logger;
        _serviceProvider = serviceProvider;
    }

    public async Task Handle(ConnectionRequest request)
    {
        // CancellationToken.None makes the caller wait as long as needed for any in-progress
        // Handle or Disconnect to finish.
        using var _ = await _flowLock.LockAsync(CancellationToken.None).ConfigureAwait(false);

        // Any previous flow is fully shut down, and its scope disposed, before a new scope is
        // created. This means two flows never coexist.
        await ShutdownCurrentFlow().ConfigureAwait(false);

        var scope = _serviceProvider.CreateAsyncScope();
        _logger.LogDebug("New connection scope created");

        // The builder is resolved from the new scope, so the flow shares that scope's services.
        // The builder configures, in this order, CalroRio, OpenVpn, two stub providers and then
        // the state emitter.
        var flow = scope.ServiceProvider
            .GetRequiredService<IConnectionFlowBuilder>()
            .ConfigureFlow(flowConfigurationBuilder => flowConfigurationBuilder
                .WithId(Guid.NewGuid())
                .WithName("Dummy name")
                .WithCalroRio(c =>
                {
                    c.Server = IPAddress.Parse("203.0.113.11");
                    c.Domain = "node26.tunnel.example";
                    c.Transport = Providers.CalroRio.Configuration.CalroRioTransportProtocol.UDP;
                    c.AdapterName = "CalroRio UDP";
                })
                .WithOpenVpn(c =>
                {
                    // Only the first entry of request.Sequence is consulted. An empty sequence
                    // falls back to IPAddress.Loopback.
                    c.Server = request.Sequence.FirstOrDefault()?.IPAddress
                        ?? IPAddress.Loopback;
                    c.DnsHosts = [
                        IPAddress.Parse("203.0.113.100"),
                        IPAddress.Parse("203.0.113.101")
                        ];
                })
                .WithStubProvider(stubConfig =>
                {
                    // The first stub provider has IsFailing set and logs on entry to BonusState
                    // and Connected, on exit from Connected, and on a Connected-to-Disconnected
                    // transition.
                    stubConfig.IsFailing = true;
                    stubConfig.Name = "Stubby";

                    stubConfig.WithStateConfiguration(stateConfigurator =>
                        stateConfigurator
                        .ForState(StubState.BonusState, c => c.OnEntry(t =>
                        {
                            _logger.LogDebug("BONUS entry: transition #{hash}", t.GetHashCode());
                        }))
                        .ForState(StubState.Connected, c => c.OnEntry(t =>
                        {
                            _logger.LogDebug("Connected entry: transition #{hash}", t.GetHashCode());
                        }).OnExit(t =>
                        {
                            _logger.LogDebug("Connected exit: transition #{hash}", t.GetHashCode());
                        }))
                        .ForState(StubState.Disconnected, c => c.OnTransitionFrom(StubState.Connected, t =>
                        {
                            _logger.LogDebug("Transitioned to Disconnected from Connected: transition #{hash}", t.GetHashCode());
                        }))
                    );
                })
                .WithStubProvider(stubConfig => stubConfig.Name = "Stubby 2")
                .WithStateEmitter()
            )
            .Build();
        _logger.LogDebug("Flow built");

        // Recorded before Start so that a failing Start can be cleaned up through
        // ShutdownCurrentFlow, and so that a later Disconnect can find the flow.
        _currentFlow = (scope, flow);

        try
        {
            flow.Start();
        }
        catch
        {
            // Still under the lock, the half-started flow is shut down and its scope disposed,
            // then the original exception is rethrown to the caller.
            await ShutdownCurrentFlow().ConfigureAwait(false);
            throw;
        }
    }

    public async Task Disconnect()
    {
        // Lock-free early return when nothing is running, so idle calls do not wait on the lock.
        if (!_currentFlow.HasValue)
        {
            return;
        }

        using var _ = await _flowLock.LockAsync(CancellationToken.None).ConfigureAwait(false);

        // Checked again once the lock is held, because a concurrent Handle or Disconnect may have
        // changed _currentFlow while this call was waiting.
        if (!_currentFlow.HasValue)
        {
            return;
        }

        await ShutdownCurrentFlow().ConfigureAwait(false);
        _logger.LogDebug("Flow disposed");
    }

    private async Task ShutdownCurrentFlow()
    {
        if (!_currentFlow.HasValue)
        {
            return;
        }

        // The field is cleared before any await. If Shutdown throws, the manager is already idle
        // and the next call will not try to shut the same flow down again.
        var (flowScope, flow) = _currentFlow.Value;
        _currentFlow = default;

        await flow.Shutdown().ConfigureAwait(false);
        // The scope is disposed only after Shutdown completes, because the flow and its services
        // came from this scope.
        await flowScope.DisposeAsync().ConfigureAwait(false);
    }

    public async ValueTask DisposeAsync()
    {
        _logger.LogDebug("Dispose called. Stopping the flow, if there is one.");
        // Takes the same lock as Disconnect and does nothing when no flow is active.
        await Disconnect().ConfigureAwait(false);
    }
}
