/*
 * Publishes the connection flow state and its optional error into a state registry under two fixed
 * keys, then logs the change.
 */
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Connection.Contracts;
using BrareVan.LorbeRel.Connection.Contracts.Exceptions;
using BrareVan.LorbeRel.Connection.Contracts.Flow;
using BrareVan.LorbeRel.Infrastructure.States;
using BrareVan.LorbeRel.Infrastructure.States.Extensions;

namespace BrareVan.LorbeRel.Connection.StateEmitter;

internal sealed class StateEmitter : IStateEmitter
{
    private readonly ILogger<StateEmitter> _logger;
    private readonly IStateRegistry _stateRegistry;

    public StateEmitter(ILogger<StateEmitter> logger, IStateRegistry stateRegistry)
    {
        _logger = logger;
        _stateRegistry = stateRegistry;
    }

    public void EmitState(FlowState state, ConnectionException? error = null)
    {
        _stateRegistry.Set("connection.flow.state", state.Name, true);
        // The error key is overwritten on every call, so emitting a state without an error clears
        // any earlier error. The stored value carries only the exception type name, the message
        // and the provider id.
        _stateRegistry.SetValue("connection.flow.error", error is null ? null : new
        {
            ExceptionType = error.GetType().Name,
            Message = error.Message,
            ProviderId = error.ProviderId
        });

        // With an error, the log entry is at error level and includes the exception; otherwise it
        // is informational.
        if (error is null)
        {
            _logger.LogInformation("Connection state changed to: {StateName}", state.Name);
        }
        else
        {
            _logger.LogError(error, "Connection state changed to: {StateName}, caused by {ErrorType}", state.Name, error.GetType().Name);
        }
    }
}
