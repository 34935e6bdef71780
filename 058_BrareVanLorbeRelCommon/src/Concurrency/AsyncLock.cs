using System;
using System.Threading;
using System.Threading.Tasks;
using System.Diagnostics.CodeAnalysis;

namespace BrareVan.LorbeRel.Common.Concurrency;

/// <summary>
/// Mutual exclusion lock. Recursive locking is not supported.
/// </summary>
public sealed class AsyncLock
{
    /// <summary>
    /// One slot, so at most one holder at a time; a holder asking again waits on itself.
    /// </summary>
    private readonly SemaphoreSlim _mutex = new(1, 1);

    [Obsolete("Use overload with CancellationToken")]
    public Task<IDisposable> LockAsync() => LockAsync(CancellationToken.None);

    public async Task<IDisposable> LockAsync(CancellationToken ct)
    {
        // If cancelled while waiting, this throws and no releaser exists, so nothing has to be
        // released.
        await _mutex.WaitAsync(ct).ConfigureAwait(false);

        // The lock is held until the returned object is disposed; losing it keeps the lock taken
        // forever.
        return new Releaser(_mutex);
    }

    /// <summary>
    /// Tries to asynchronously acquire the lock. This method never blocks.
    /// </summary>
    /// <param name="millisecondsTimeout">Number of milliseconds to try</param>
    /// <param name="ct">Cancellation token</param>
    /// <returns>Releaser that must be disposed when the lock is not needed</returns>
    /// <exception cref="TimeoutException">Thrown if the lock cannot be acquired within the given time</exception>
    public async Task<IDisposable> LockAsync(int millisecondsTimeout, CancellationToken ct)
    {
        // Returns false on timeout, which is turned into an exception so callers only ever get a
        // held releaser.
        if (!await _mutex.WaitAsync(millisecondsTimeout, ct).ConfigureAwait(false))
        {
            throw new TimeoutException("Lock acquisition has timed out.");
        }

        return new Releaser(_mutex);
    }

    /// <summary>
    /// Tries to asynchronously acquire the lock. This method never blocks.
    /// </summary>
    /// <param name="timeout">Amount of time to try</param>
    /// <param name="ct">Cancellation token</param>
    /// <returns>Releaser that must be disposed when the lock is not needed</returns>
    /// <exception cref="TimeoutException">Thrown if the lock cannot be acquired within the given time</exception>
    public async Task<IDisposable> LockAsync(TimeSpan timeout, CancellationToken ct)
    {
        if (!await _mutex.WaitAsync(timeout, ct).ConfigureAwait(false))
        {
            throw new TimeoutException("Lock acquisition has timed out.");
        }

        return new Releaser(_mutex);
    }

    [Obsolete("Use overload with CancellationToken")]
    public bool TryLock([NotNullWhen(true)] out IDisposable? releaser) => TryLock(out releaser, CancellationToken.None);

    public bool TryLock([NotNullWhen(true)] out IDisposable? releaser, CancellationToken ct)
    {
        // Take the semaphore discarding any waiting time. If it is free, we've 
        // got hold of it; if not, tough luck.
        if (_mutex.Wait(0, ct))
        {
            releaser = new Releaser(_mutex);
            return true;
        }

        releaser = null;
        return false;
    }

    [Obsolete("Use overload with CancellationToken")]
    public bool TryLock(TimeSpan timeout, [NotNullWhen(true)] out IDisposable? releaser) => TryLock(timeout, out releaser, CancellationToken.None);

    /// <summary>
    /// Try to acquire the lock, waiting for the specified amount of time and
    /// giving up if it is still taken by someone else.
    /// </summary>
    /// <param name="timeout">How long to wait for the lock to be free</param>
    /// <param name="releaser">
    /// Saved IDisposable (the "key" to the lock) to be freed when lock no longer 
    /// needed; or <b>null</b> if the lock has already been taken</param>
    /// <returns>false is timeout expired, true otherwise</returns>
    public bool TryLock(TimeSpan timeout, [NotNullWhen(true)] out IDisposable? releaser, CancellationToken ct)
    {
        // Take the semaphore waiting up to the specified time period. If it
        // is free within that time, we've got hold of it; otherwise, tough luck.
        if (_mutex.Wait(timeout, ct))
        {
            releaser = new Releaser(_mutex);
            return true;
        }

        releaser = null;
        return false;
    }

    [Obsolete("Use overload with CancellationToken")]
    public Task RunLocked(Func<Task> codeToRun) => RunLocked(codeToRun, CancellationToken.None);

    public async Task RunLocked(Func<Task> codeToRun, CancellationToken ct)
    {
        // The lock is released even when codeToRun throws.
        using (await LockAsync(ct).ConfigureAwait(false))
        {
            await codeToRun().ConfigureAwait(false);
        }
    }

    private sealed class Releaser : IDisposable
    {
        private readonly SemaphoreSlim _mutex;
        /// <summary>
        /// Only guards repeated sequential disposal; two threads disposing at once can both pass
        /// the check and release twice.
        /// </summary>
        private volatile bool _disposed;

        public Releaser(SemaphoreSlim mutex) => _mutex = mutex;

        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }

            // Release comes before the flag is set, so if Release throws the releaser can be
            // disposed again.
            _mutex.Release();
            _disposed = true;
        }
    }
}
