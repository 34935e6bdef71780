/*
 * Async mutual exclusion built on a SemaphoreSlim with one slot. LockAsync waits for the slot and
 * returns a disposable whose Dispose releases it, so callers hold the lock inside a using block.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Connection.Common.Utilities;

public sealed class AsyncLock
{
    private class Releaser : IDisposable
    {
        private readonly SemaphoreSlim _mutex;

        public Releaser(SemaphoreSlim mutex)
        {
            _mutex = mutex;
        }

        public void Dispose()
        {
            _mutex.Release();
        }
    }

    private readonly SemaphoreSlim _mutex = new SemaphoreSlim(1, 1);

    public async Task<IDisposable> LockAsync()
    {
        await _mutex.WaitAsync();

        return new Releaser(_mutex);
    }

    /// <summary>
    /// If the token is cancelled while waiting, WaitAsync throws and no Releaser is created, so
    /// there is nothing to release.
    /// </summary>
    public async Task<IDisposable> LockAsync(CancellationToken token)
    {
        await _mutex.WaitAsync(token);

        return new Releaser(_mutex);
    }
}
