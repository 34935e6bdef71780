/*
 * Wraps an options monitor so that a handler runs only when a chosen projection of the options
 * changes, not on every reload. The projection read at registration seeds the comparison. Each
 * notification updates it under a lock before the handler is called.
 */
using Microsoft.Extensions.Options;

namespace ThreatProtectionService.Infrastructure.Extensions;

public static class OptionsMonitorExtensions
{
    public static IDisposable OnChange<TOptions, TValue>(
        this IOptionsMonitor<TOptions> monitor,
        Func<TOptions, TValue> selector,
        Action<TOptions> onChange,
        IEqualityComparer<TValue>? comparer = null)
    {
        ArgumentNullException.ThrowIfNull(monitor);
        ArgumentNullException.ThrowIfNull(selector);
        ArgumentNullException.ThrowIfNull(onChange);
        comparer ??= EqualityComparer<TValue>.Default;

        var gate = new object();
        var previous = selector(monitor.CurrentValue);

        var registration = monitor.OnChange(options =>
        {
            var current = selector(options);
            lock (gate)
            {
                // Example: if the selector picks a flag that starts false, reloads giving false,
                // false, true call the handler once, on the true.
                if (comparer.Equals(previous, current))
                {
                    return;
                }

                previous = current;
            }

            // The handler is called outside the lock, so a slow handler does not hold up later
            // notifications, and handlers for successive changes can overlap.
            onChange(options);
        });

        // The caller can always dispose the result, even when the monitor gives back no
        // registration.
        return registration ?? EmptyDisposable.Instance;
    }

    private sealed class EmptyDisposable : IDisposable
    {
        public static readonly EmptyDisposable Instance = new();

        public void Dispose()
        {
        }
    }
}
