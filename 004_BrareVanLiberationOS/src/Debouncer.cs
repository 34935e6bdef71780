using System;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.Liberation.OS;

/// <summary>
/// Runs only the latest action given, once no other call has come for the delay. The task of a
/// superseded call completes without running its action.
/// </summary>
public class Debouncer(TimeSpan delay)
{
    private CancellationTokenSource? _pending;

    public async Task Debounce(Action action)
    {
        var cts = new CancellationTokenSource();
        Interlocked.Exchange(ref _pending, cts)?.Cancel();
        try
        {
            await Task.Delay(delay, cts.Token);
        }
        catch (OperationCanceledException)
        {
            return;
        }

        action();
    }
}
