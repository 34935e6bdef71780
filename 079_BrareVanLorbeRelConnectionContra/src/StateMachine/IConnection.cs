/*
 * Connection contract with an Id and start and stop calls; by default, disposal completes
 * immediately and does nothing.
 */
namespace BrareVan.LorbeRel.Connection.Contracts.StateMachine;

public interface IConnection<out TState> : IAsyncDisposable
{
    Guid Id { get; }
    
    void Start();
    void Stop();

    ValueTask IAsyncDisposable.DisposeAsync()
    {
        return ValueTask.CompletedTask;
    }
}
