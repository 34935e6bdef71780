using System;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.UI.Aurora.Controls;

/// <summary>
/// Mutual exclusion lock usable from both async and sync code. Not recursive.
/// </summary>
public sealed class AsyncLock
{
    private readonly SemaphoreSlim _mutex = new(1, 1);

    public async Task<IDisposable> LockAsync()
    {
        await _mutex.WaitAsync().ConfigureAwait(false);
        return new Releaser(_mutex);
    }

    public IDisposable Lock()
    {
        _mutex.Wait();
        return new Releaser(_mutex);
    }

    private sealed class Releaser(SemaphoreSlim mutex) : IDisposable
    {
        public void Dispose() => mutex.Release();
    }
}
