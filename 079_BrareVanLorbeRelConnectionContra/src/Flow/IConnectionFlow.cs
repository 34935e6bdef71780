/*
 * An IConnection over FlowState that adds Shutdown and asynchronous disposal.
 */
using BrareVan.LorbeRel.Connection.Contracts.StateMachine;

namespace BrareVan.LorbeRel.Connection.Contracts.Flow;

public interface IConnectionFlow : IConnection<FlowState>, IAsyncDisposable
{
    Task Shutdown();
}
