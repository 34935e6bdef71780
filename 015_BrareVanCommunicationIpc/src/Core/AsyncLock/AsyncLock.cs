using System;
using System.Threading;
using System.Threading.Tasks;

namespace Melranex.Communication.Ipc.Core.AsyncLock;

/// <summary>A lock that can be awaited; disposing the returned handle releases it.</summary>
public sealed class AsyncLock
{
    private readonly SemaphoreSlim _semaphore = new(1, 1);

    public async Task<IDisposable> LockAsync()
    {
        await _semaphore.WaitAsync().ConfigureAwait(false);
        return new Releaser(_semaphore);
    }

    private sealed class Releaser(SemaphoreSlim semaphore) : IDisposable
    {
        public void Dispose() => semaphore.Release();
    }
}
