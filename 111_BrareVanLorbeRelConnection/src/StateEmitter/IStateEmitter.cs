/*
 * Contract for reporting a flow state with an optional connection error; the two constants hold
 * key strings for the state and the error.
 */
using BrareVan.LorbeRel.Connection.Contracts.Exceptions;
using BrareVan.LorbeRel.Connection.Contracts.Flow;

namespace BrareVan.LorbeRel.Connection.StateEmitter;

public interface IStateEmitter
{
    public const string ConnectionFlowStateKey = "connection.flow.state";
    public const string ConnectionFlowErrorKey = "connection.flow.error";

    void EmitState(FlowState state, ConnectionException? error = null);
}
