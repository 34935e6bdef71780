/*
 * Gives each Type one shared async lock: LockAsync waits on a one-slot semaphore and returns a
 * handle whose Dispose releases it, so callers wrap critical sections in using.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.Communication.InProcess.AsyncLock;

internal static class AsyncLockExtensions
{
    private static readonly ConcurrentDictionary<Type, AsyncLock> _typeLocks = new();

    internal static AsyncLock GetLock(this Type type)
    {
        // Under a race GetOrAdd may run the factory more than once, but every caller gets the one
        // stored AsyncLock.
        return _typeLocks.GetOrAdd(type, static t => new AsyncLock());
    }
}

internal sealed class AsyncLock
{
    private readonly SemaphoreSlim _mutex = new(1, 1);

    public async Task<IDisposable> LockAsync(CancellationToken ct = default)
    {
        await _mutex.WaitAsync(ct);
        return new Releaser(_mutex);
    }

    private sealed class Releaser : IDisposable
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
