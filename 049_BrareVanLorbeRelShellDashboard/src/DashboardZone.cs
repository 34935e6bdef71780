/*
 * Builds the dashboard's item view models from the configured item list and owns them until
 * disposal. InitializeItems passes each configured entry to InitializeItem, which logs and drops
 * any entry whose construction throws, so one bad entry cannot stop the others. For each entry, a
 * new service scope is searched for a registration with the same Id. The registration's view type,
 * and its view-model type if it has one, become instance locators wrapped in a
 * DashboardItemViewModel. Items is empty until InitializeItems runs, and Dispose disposes whatever
 * Items holds at that time.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.LorbeRel.Shell.Abstractions.Dashboard.Configuration;
using BrareVan.LorbeRel.Shell.Abstractions.Extensions;
using BrareVan.LorbeRel.Shell.Dashboard.Configuration;
using BrareVan.LorbeRel.Shell.Dashboard.Resolvers;
using BrareVan.LorbeRel.Shell.Dashboard.ViewModels;

namespace BrareVan.LorbeRel.Shell.Dashboard;

public class DashboardZone : IDisposable
{
    private readonly IOptions<ZoneConfiguration> _configuration;
    private readonly IAppServiceProvider _appServiceProvider;
    private readonly ILogger<DashboardZone> _logger;
    private readonly ILoggerFactory _loggerFactory;

    internal const string ZoneId = "Dashboard";

    public DashboardZone(
        IOptions<ZoneConfiguration> configuration,
        IAppServiceProvider appServiceProvider,
        ILogger<DashboardZone> logger,
        ILoggerFactory loggerFactory)
    {
        _configuration = configuration;
        _appServiceProvider = appServiceProvider;
        _logger = logger;
        _loggerFactory = loggerFactory;

        // Starting empty lets Items be read and Dispose be called before InitializeItems has run.
        Items = Array.Empty<DashboardItemViewModel>();
    }

    /// <summary>
    /// Each InitializeItems call replaces this collection; its order follows the configuration,
    /// without entries that failed or had no registration.
    /// </summary>
    internal IReadOnlyCollection<DashboardItemViewModel> Items { get; private set; }

    public void InitializeItems()
    {
        _logger.LogDebug("Initializing dashboard zone");
        // The Where step removes the nulls returned for skipped entries. For example, three
        // configured entries with one unregistered Id give two items.
        var items = _configuration.Value.Items
            .Select(InitializeItem)
            .Where(initialized => initialized is not null)
            .ToArray();

        Items = new ReadOnlyCollection<DashboardItemViewModel>(items);
    }

    private DashboardItemViewModel? InitializeItem(ZoneItemConfiguration item)
    {
        try
        {
            return InitializeItemInternal(item);
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error while trying to initialize '{Id}', skipping", item.Id);
            return null;
        }
    }

    private DashboardItemViewModel? InitializeItemInternal(ZoneItemConfiguration itemConfiguration)
    {
        _logger.LogDebug("Initializing {Id}", itemConfiguration.Id);
        // The scope is disposed when this method returns; it serves only to look up the
        // registrations.
        using var scope = _appServiceProvider.CreateScope();

        // If several registrations share the Id, the first one returned wins; if none matches, a
        // warning is logged and null is returned.
        var registration = scope.GetServices<DashboardItemRegistration>()
            .ToArray()
            .FirstOrDefault(r => r.Id == itemConfiguration.Id);

        if (registration is null)
        {
            _logger.LogWarning("Could not find dashboard zone item '{Id}' registration to initialize, ignoring", itemConfiguration.Id);
            return null;
        }

        // The locators come from the root provider rather than from the scope that is disposed at
        // the end of this method.
        var viewLocator = _appServiceProvider.CreateInstanceLocator<System.Windows.FrameworkElement>(registration.ViewType);
        // A registration with no view-model type gets EmptyInstanceLocator.Instance instead of a
        // resolved view model.
        var viewModelLocator = registration.ViewModelType == null
            ? EmptyInstanceLocator.Instance
            : _appServiceProvider.CreateInstanceLocator<object>(registration.ViewModelType);

        return new DashboardItemViewModel(new ViewWithDataContext(viewLocator, viewModelLocator), itemConfiguration, _loggerFactory.CreateLogger<DashboardItemViewModel>());
    }

    public void Dispose()
    {
        foreach (var item in Items)
        {
            item.Dispose();
        }
    }
}
