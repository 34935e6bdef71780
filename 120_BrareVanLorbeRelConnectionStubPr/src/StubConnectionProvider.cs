/*
 * Simulates a connection by stepping through states on timers rather than contacting any endpoint.
 * Connect reports Connecting and waits one second. It then either reports Failed, or passes
 * through BonusState to Connected and waits until the token is cancelled. Cancellation leads
 * through Disconnecting to Disconnected. The Id and the state handlers both come from the injected
 * configuration.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Connection.Contracts.Providers;
using BrareVan.LorbeRel.Connection.Contracts.StateMachine;

namespace BrareVan.LorbeRel.Connection.StubProvider;

internal sealed class StubConnectionProvider : BaseConnectionProvider<StubState>
{
    private readonly ILogger _logger;
    private readonly StubConfiguration _configuration;

    public StubConnectionProvider(
        ILogger<StubConnectionProvider> logger,
        IServiceProvider serviceProvider,
        StubConfiguration configuration)
        : base(logger, serviceProvider)
    {
        _logger = logger;
        _configuration = configuration;
    }

    public override Guid Id => _configuration.Id;

    protected override IReadOnlyDictionary<StubState, IStateHandlerConfiguration<StubState, IConnectionProvider>>
        RegisteredStateHandlers => _configuration.RegisteredStateHandlers;

    /// <summary>
    /// BonusState's Guid matches no ProviderState, so it is reported as Connecting. Every other
    /// state shares its Id with a ProviderState and is looked up by that Id.
    /// </summary>
    protected override ProviderState TranslateToProviderState(StubState state) =>
        state == StubState.BonusState
            ? ProviderState.Connecting
            : ProviderState.FromId<ProviderState>(state.Id);

    protected override async Task Connect(CancellationToken ct)
    {
        try
        {
            _logger.LogDebug("Connecting with {name} - {id}", _configuration.Name, _configuration.Id);
            await ChangeState(StubState.Connecting);

            // If the token is cancelled during any of these delays, a TaskCanceledException jumps
            // to the disconnect path, even before Connected is reached.
            await Task.Delay(1000, ct);

            // With Fail set, the method returns right after Failed and never enters the disconnect
            // path.
            if (_configuration.Fail)
            {
                await ChangeState(StubState.Failed);
            }
            else
            {
                await ChangeState(StubState.BonusState);

                await Task.Delay(500, ct);

                await ChangeState(StubState.Connected);

                // Keeps the connection open until ct is cancelled.
                await Task.Delay(Timeout.InfiniteTimeSpan, ct);
            }
        }
        catch (TaskCanceledException)
        {
            _logger.LogDebug("Disconnecting with {name} - {id}", _configuration.Name, _configuration.Id);
            await ChangeState(StubState.Disconnecting);

            // This delay takes no token, so cancellation cannot cut the disconnect sequence short.
            await Task.Delay(1000);

            await ChangeState(StubState.Disconnected);
        }
    }

    protected override Task OnException(Exception ex)
    {
        throw new NotSupportedException();
    }
}
