/*
 * Wraps a disposable so that a given action runs just before the wrapped object is disposed.
 */
using System;

namespace BrareVan.Communication.Pipes.Common
{
    internal static class DisposableExtensions
    {
        internal static IDisposable BeforeDispose<T>(this T disposable, Action action) where T : IDisposable
        {
            return new BeforeDisposeWrapper(disposable, action);
        }

        private class BeforeDisposeWrapper : IDisposable
        {
            private readonly IDisposable _inner;
            private readonly Action _action;
            private bool _disposed;

            public BeforeDisposeWrapper(IDisposable inner, Action action)
            {
                _inner = inner;
                _action = action;
            }

            /// <summary>
            /// Runs at most once. The finally block disposes the inner object even when the action
            /// throws, and that exception still reaches the caller; a null action is skipped.
            /// </summary>
            public void Dispose()
            {
                if (_disposed)
                {
                    return;
                }

                _disposed = true;

                try
                {
                    _action?.Invoke();
                }
                finally
                {
                    _inner.Dispose();
                }
            }
        }
    }
}
