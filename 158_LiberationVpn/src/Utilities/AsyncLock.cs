/*
 * Provides an awaitable lock over a one-slot SemaphoreSlim: LockAsync waits for the slot and
 * returns an IDisposable whose Dispose frees it, so the lock is held for a using block. It is not
 * reentrant, so awaiting it again while holding it waits forever.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Liberation.Vpn.Utilities
{
    public sealed class AsyncLock
    {
        private readonly SemaphoreSlim _mutex = new SemaphoreSlim(1, 1);

        public async Task<IDisposable> LockAsync()
        {
            await _mutex.WaitAsync();
            return new Releaser(_mutex);
        }

        public async Task<IDisposable> LockAsync(CancellationToken token)
        {
            // If the token fires while waiting, WaitAsync throws OperationCanceledException and no
            // releaser is created, so nothing needs freeing.
            await _mutex.WaitAsync(token);
            return new Releaser(_mutex);
        }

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
    }
}
