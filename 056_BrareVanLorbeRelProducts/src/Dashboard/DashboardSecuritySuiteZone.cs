/*
 * Builds the dashboard's security suite list from registrations resolved through dependency
 * injection, turning each available one into a disposable item view model. InitializeItems runs at
 * most once per instance, using double-checked locking. It resolves the registrations in a scope,
 * orders them by descending Weight, and builds each item from the registration's view type and
 * optional view model type. Any item whose construction throws is logged and left out, so the
 * other items still appear. Items is empty until initialization finishes, and Dispose disposes
 * whatever Items holds at that moment.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Products.Dashboard.Configuration;
using BrareVan.LorbeRel.Products.Dashboard.ViewModels;
using BrareVan.LorbeRel.Products.Resolvers;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.LorbeRel.Shell.Abstractions.Extensions;

namespace BrareVan.LorbeRel.Products.Dashboard;

internal partial class DashboardSecuritySuiteZone : IDisposable
{
    /// <summary>
    /// Static, so initialization of every instance of this class is serialized on the same lock,
    /// while the _initialized flag is per instance.
    /// </summary>
    private static readonly object _initializationLock = new();

    private readonly IAppServiceProvider _serviceProvider;
    private readonly ILogger<DashboardSecuritySuiteZone> _logger;
    private readonly ILoggerFactory _loggerFactory;

    private bool _initialized;

    /// <summary>
    /// Starts as an empty collection and is replaced once by InitializeItems, so readers never see
    /// null.
    /// </summary>
    internal virtual IReadOnlyCollection<DashboardSecuritySuiteItemViewModel> Items { get; private set; }

    public DashboardSecuritySuiteZone(
        IAppServiceProvider serviceProvider,
        ILogger<DashboardSecuritySuiteZone> logger,
        ILoggerFactory loggerFactory)
    {
        _serviceProvider = serviceProvider;
        _logger = logger;
        _loggerFactory = loggerFactory;
        Items = [];
    }

    public virtual void InitializeItems()
    {
        // The check before the lock skips locking once initialized; the check inside the lock
        // covers a second caller that waited while the first was initializing.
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

            // Example: available weights 10, 5 and 20 give the order 20, 10, 5; if the weight-10
            // item throws, Items holds 20 then 5.
            var initialized = RetrieveRegistrations()
                .OrderByDescending(i => i.Weight)
                .Select(InitializeItem)
                .Where(initialized => initialized is not null);

            // ToArray runs the whole pipeline inside the lock. The null-forgiving operator only
            // silences the compiler, since nulls were already filtered out.
            Items = new ReadOnlyCollection<DashboardSecuritySuiteItemViewModel>(initialized.ToArray()!);

            _initialized = true;
        }
    }

    private DashboardSecuritySuiteItemViewModel? InitializeItem(DashboardSecuritySuiteItemRegistration item)
    {
        try
        {
            return InitializeItemInternal(item);
        }
        catch (Exception e)
        {
            LogErrorInitializingItem(e);
            return null;
        }
    }

    private DashboardSecuritySuiteItemRegistration[] RetrieveRegistrations()
    {
        LogRetrievingRegistrations();

        // ToArray enumerates the registrations before the scope is disposed when this method
        // returns.
        using var scope = _serviceProvider.CreateScope();
        return scope
            .GetServices<DashboardSecuritySuiteItemRegistration>()
            .Where(registration => registration.IsAvailable())
            .ToArray();
    }

    private DashboardSecuritySuiteItemViewModel InitializeItemInternal(DashboardSecuritySuiteItemRegistration registration)
    {
        var viewLocator = _serviceProvider.CreateInstanceLocator<System.Windows.FrameworkElement>(registration.ViewType);
        // Registrations without a view model type get the empty locator instead of one built from
        // the service provider.
        var viewModelLocator = registration.ViewModelType is null
            ? EmptyInstanceLocator.Instance
            : _serviceProvider.CreateInstanceLocator<object>(registration.ViewModelType);

        return new DashboardSecuritySuiteItemViewModel(
            new ViewWithDataContext(viewLocator, viewModelLocator),
            _loggerFactory.CreateLogger<DashboardSecuritySuiteItemViewModel>());
    }

    public void Dispose()
    {
        // Before initialization this loop does nothing, and _initialized is not reset afterwards.
        foreach (var item in Items)
        {
            item.Dispose();
        }
    }

    [LoggerMessage(LogLevel.Debug, "Dashboard security suite zone already initialized")]
    private partial void LogAlreadyInitialized();

    [LoggerMessage(LogLevel.Debug, "Initializing dashboard security suite zone")]
    private partial void LogInitializing();

    [LoggerMessage(LogLevel.Error, "Error while trying to initialize dashboard security suite zone item, skipping")]
    private partial void LogErrorInitializingItem(Exception e);

    [LoggerMessage(LogLevel.Debug, "Retrieving dashboard security suite registrations")]
    private partial void LogRetrievingRegistrations();
}
