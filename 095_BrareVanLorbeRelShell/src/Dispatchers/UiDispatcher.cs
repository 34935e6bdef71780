/*
 * Runs callbacks on the WPF application's dispatcher thread. Each public method first calls
 * GetDispatcherSafe. When that returns null, the callback runs inline on the calling thread;
 * otherwise it is queued or invoked on the dispatcher. CheckAccess reports the same decision, so
 * callers can tell whether a call would run inline.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;

namespace BrareVan.LorbeRel.Shell.Dispatchers
{
    internal class UiDispatcher : IDispatcher
    {
        private const DispatcherPriority DefaultPriority = DispatcherPriority.Normal;

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static Dispatcher? GetDispatcherSafe()
        {
            var dispatcher = Application.Current?.Dispatcher;
            // A null Application gives null, which is not equal to false, and so does being on the
            // UI thread already (true). Only a call from another thread, while an Application
            // exists, returns the dispatcher.
            if (dispatcher?.CheckAccess() != false)
            {
                return null;
            }

            return dispatcher;
        }

        public void BeginInvoke(Action callback)
        {
            var dispatcher = GetDispatcherSafe();
            if (dispatcher is null)
            {
                callback.Invoke();
            }
            else
            {
                dispatcher.BeginInvoke(callback);
            }
        }

        public void Invoke(Action callback)
        {
            var dispatcher = GetDispatcherSafe();
            if (dispatcher is null)
            {
                callback.Invoke();
            }
            else
            {
                dispatcher.Invoke(callback);
            }
        }

        public async Task<T> InvokeAsync<T>(Func<Task<T>> func, CancellationToken ct)
        {
            var dispatcher = GetDispatcherSafe();
            if (dispatcher is null)
            {
                // On the inline path the cancellation token is not used at all.
                return await func.Invoke().ConfigureAwait(false);
            }

            // The first await waits for the dispatcher to run func and hand back its task. The
            // await that follows waits for that task to finish. The token can only stop the call
            // while it is still queued; func never receives it.
            var task = await dispatcher
                .InvokeAsync(func, DefaultPriority, ct);

            return await task.ConfigureAwait(false);
        }

        public async Task InvokeAsync(Func<Task> func, CancellationToken ct)
        {
            var dispatcher = GetDispatcherSafe();
            if (dispatcher is null)
            {
                await func.Invoke().ConfigureAwait(false);
                return;
            }

            var task = await dispatcher
                .InvokeAsync(func, DefaultPriority, ct);

            await task.ConfigureAwait(false);
        }

        public bool CheckAccess()
        {
            // This is true both on the UI thread and when there is no Application.
            return GetDispatcherSafe() is null;
        }
    }
}
