namespace LorbeRel.Shared.Core.Interfaces;

/// <summary>
/// Runs queued actions one at a time in enqueue order. The task of each action ends with it and
/// carries its exception; the queue goes on after a failure when continueOnError accepts it,
/// otherwise the actions queued behind it are cancelled.
/// </summary>
public class ActionsQueue(Func<Exception, bool> continueOnError)
{
    private readonly object _lock = new();
    private Task _tail = Task.CompletedTask;

    public Task Enqueue(Func<Task> action)
    {
        lock (_lock)
        {
            var previous = _tail;
            var run = previous.ContinueWith(async p =>
            {
                if (p.Exception?.InnerException is { } error && !continueOnError(error))
                {
                    throw new OperationCanceledException("An earlier action failed.", error);
                }

                await action().ConfigureAwait(false);
            }, CancellationToken.None, TaskContinuationOptions.None, TaskScheduler.Default).Unwrap();
            _tail = run;
            return run;
        }
    }
}
