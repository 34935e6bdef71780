/*
 * Lazily creates and caches a DispatcherSynchronizationContext for the application's dispatcher;
 * while no Application exists, Current returns null and a later read tries again.
 */
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions;

public static class ShellSynchronizationContext
{
    private static SynchronizationContext? _current;

    public static SynchronizationContext? Current =>
        _current ??= Application.Current?.Dispatcher is { } dispatcher
            ? new DispatcherSynchronizationContext(dispatcher)
            : _current;
}
