/*
 * Builds the monitor zone's item view models from the registrations found in a fresh service
 * scope. InitializeItems sorts the registrations by descending weight. It turns each one into a
 * view locator plus an optional view-model locator and wraps them in a view model. An item whose
 * construction throws is logged and dropped. Items stays empty until InitializeItems completes,
 * and Dispose disposes whatever items it holds at the time.
 */
using System.Collections.ObjectModel;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Monitor.Zone.Configuration;
using BrareVan.LorbeRel.Monitor.Zone.Resolvers;
using BrareVan.LorbeRel.Monitor.Zone.ViewModels;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.LorbeRel.Shell.Abstractions.Extensions;

namespace BrareVan.LorbeRel.Monitor.Zone;

internal partial class MonitorZone : IDisposable
{
    /// <summary>
    /// Static, so initialization is serialized across every MonitorZone instance, while the
    /// _initialized flag belongs to each instance.
    /// </summary>
    private static readonly object _initializationLock = new();
    private readonly IAppServiceProvider _serviceProvider;
    private readonly ILogger<MonitorZone> _logger;
    private readonly ILoggerFactory _loggerFactory;
    private bool _initialized = false;

    public MonitorZone(IAppServiceProvider serviceProvider, ILogger<MonitorZone> logger, ILoggerFactory loggerFactory)
    {
        _serviceProvider = serviceProvider;
        _logger = logger;
        _loggerFactory = loggerFactory;
        // Starts empty so Dispose and readers of Items work before InitializeItems has run.
        Items = [];
    }

    internal IReadOnlyCollection<MonitorZoneItemViewModel> Items { get; private set; }

    public void InitializeItems()
    {
        // Fast path without the lock; the check is repeated inside the lock because another thread
        // may finish initializing between this check and acquiring it.
        if (_initialized)
        {
            LogAlreadyInitialized();
            return;
        }

        lock (_initializationLock)
        {
            if (_initialized)
            {
                LogAlreadyInitialized();
                return;
            }

            LogInitializing();

            // The sorting and projection are deferred and run only at ToArray below, inside the
            // lock; registrations with weights 1, 5, 3 yield items in the order 5, 3, 1.
            var items = RetrieveRegistrations()
                .OrderByDescending(i => i.Weight)
                .Select(InitializeItem)
                .Where(initialized => initialized is not null);

            // The Where above already removed nulls; the null-forgiving operator only satisfies
            // the compiler.
            Items = new ReadOnlyCollection<MonitorZoneItemViewModel>(items.ToArray()!);
            _initialized = true;
        }
    }

    private MonitorZoneItemViewModel? InitializeItem(MonitorZoneItemRegistration item)
    {
        try
        {
            return InitializeItemInternal(item);
        }
        catch (Exception e)
        {
            // Returning null lets the filter in InitializeItems drop this item, so one failing
            // registration does not stop the others.
            LogErrorInitializingItem(e);
            return null;
        }
    }

    private MonitorZoneItemRegistration[] RetrieveRegistrations()
    {
        LogRetrievingRegistrations();

        // The scope is disposed on return, so the registrations are copied into an array while it
        // is still alive.
        using var scope = _serviceProvider.CreateScope();
        return [.. scope.GetServices<MonitorZoneItemRegistration>()];
    }

    private MonitorZoneItemViewModel InitializeItemInternal(MonitorZoneItemRegistration registration)
    {
        var view = _serviceProvider.CreateInstanceLocator<System.Windows.FrameworkElement>(registration.ViewType);
        // A registration without a view-model type gets EmptyInstanceLocator.Instance instead of a
        // locator created from the provider.
        var viewModels = registration.ViewModelType == null
            ? EmptyInstanceLocator.Instance
            : _serviceProvider.CreateInstanceLocator<object>(registration.ViewModelType);

        var viewWithDataContext = new ViewWithDataContext(view, viewModels);

        return new MonitorZoneItemViewModel(viewWithDataContext, _loggerFactory.CreateLogger<MonitorZoneItemViewModel>());
    }

    public void Dispose()
    {
        foreach (var item in Items)
        {
            item.Dispose();
        }
    }

    [LoggerMessage(
        Level = LogLevel.Debug,
        Message = "Monitor zone already initialized")]
    private partial void LogAlreadyInitialized();

    [LoggerMessage(
        Level = LogLevel.Debug,
        Message = "Initializing monitor zone")]
    private partial void LogInitializing();

    [LoggerMessage(
        Level = LogLevel.Error,
        Message = "Error while trying to initialize monitor zone item, skipping")]
    private partial void LogErrorInitializingItem(Exception e);

    [LoggerMessage(
        Level = LogLevel.Debug,
        Message = "Retrieving monitor zone registrations")]
    private partial void LogRetrievingRegistrations();
}
