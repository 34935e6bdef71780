using System.Threading.Channels;
using Microsoft.Extensions.Logging;

namespace BrareVan.LorbeRel.Connection.Contracts.Concurrency;

/// <summary>
/// Serializes work items (as FIFO) in a way that one work item will only start after the previous item is completed.
/// Encapsulates logic of and parallel execution with synchronization
/// </summary>
public sealed class SequentialWorkQueue : IAsyncDisposable
{
    /// <summary>
    /// SingleReader is safe because only the one consumer task started in the constructor reads
    /// from this channel.
    /// </summary>
    private readonly Channel<Func<Task>> _workItems = Channel.CreateUnbounded<Func<Task>>(
        new UnboundedChannelOptions
        {
            SingleReader = true,
        });

    private readonly ILogger _logger;
    private readonly Task _consumer;

    /// <summary>
    /// Initializes the queue instance in single-reader mode (and spawns a reader worker).
    /// </summary>
    /// <param name="logger">The instance of the object for logging</param>
    public SequentialWorkQueue(ILogger logger)
    {
        _logger = logger;
        // The consumer starts at construction on a pool thread, so work enqueued right away is
        // picked up without any separate start call.
        _consumer = Task.Run(Consume);
    }

    /// <summary>
    /// Enqueues the (potentially asynchronous) operation without waiting for it to function.
    /// </summary>
    /// <param name="workItem">The operation (or factory of async task) to be queued up (without having side effects)</param>
    /// <returns>The <see cref="bool"/> value to indicate whether the item was accepted until <see cref="DisposeAsync"/> was called</returns>
    public bool Enqueue(Func<Task> workItem)
    {
        // TryWrite on an unbounded channel fails only after DisposeAsync has completed the writer;
        // a rejected item is never run.
        return _workItems.Writer.TryWrite(workItem);
    }

    /// <summary>
    /// Enqueues the noop (no operation) kind of operation (expected to successfully complete) and awaits for the completion of it.
    /// </summary>
    /// <param name="ct">The cancellation token for cancellation of the returned task (does not affect queue until the noop operation is running)</param>
    /// <returns>The task that needs to be awaited in order for everything to synchronize successfully</returns>
    /// <remarks>This method ensures that an only thing queued before this call will finish before the returned task is finished. This does not wait successful completion of other potential items concurrently added via <see cref="Enqueue(Func{Task})"/> while the wait is active.</remarks>
    public async Task Drain(CancellationToken ct = default)
    {
        ct.ThrowIfCancellationRequested();

        var drained = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
        // The noop goes through the same FIFO channel, so it runs only after every item written
        // before it has finished.
        bool enqueued = _workItems.Writer.TryWrite(() =>
        {
            drained.SetResult();
            return Task.CompletedTask;
        });

        // If the writer is already completed, nothing is awaited and the method returns at once,
        // even if earlier items are still running.
        if (enqueued)
        {
            // Cancelling ct ends only this wait; the noop stays queued and still runs in its turn.
            await drained.Task.WaitAsync(ct)
                .ConfigureAwait(false);
        }
    }

    /// <inheritdoc />
    public async ValueTask DisposeAsync()
    {
        // Completing the writer makes ReadAllAsync finish once the items already queued have been
        // processed, so disposal waits for them.
        _workItems.Writer.TryComplete();
        await _consumer
            .ConfigureAwait(false);
    }

    private async Task Consume()
    {
        await foreach (Func<Task> workItem in _workItems.Reader.ReadAllAsync().ConfigureAwait(false))
        {
            try
            {
                // Items run one at a time; the next one is read only after this task finishes.
                await workItem()
                    .ConfigureAwait(false);
            }
            catch (Exception exception)
            {
                // A failing item is logged and skipped so later items still run and the consumer
                // loop never dies.
                _logger.LogError(exception, "A queued work item has failed");
            }
        }

    }
}
