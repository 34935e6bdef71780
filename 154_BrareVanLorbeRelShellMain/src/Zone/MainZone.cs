/*
 * Builds the shell's main zone menus from configuration. Initialize takes the item ids listed for
 * the top, footer, floating and invisible menus, resolves each one to a registered view and view
 * model, and stores the resulting item view models in four lists. Each id is resolved in its own
 * service scope. An id that is unknown, unavailable or throws is logged and left out, and the
 * remaining ids are still processed. The read-only properties expose the lists, which stay empty
 * until Initialize has run, and Dispose disposes every item they hold.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Instance;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.LorbeRel.Shell.Abstractions.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Uri;
using BrareVan.LorbeRel.Shell.Main.Configuration;
using BrareVan.LorbeRel.Shell.Main.ViewModels;

namespace BrareVan.LorbeRel.Shell.Main.Zone;

internal partial class MainZone : IMainZone, IDisposable
{
    internal const string ZoneId = "Main";

    private readonly IAppServiceProvider _appServiceProvider;
    private readonly ILoggerFactory _loggerFactory;
    private readonly ILogger<MainZone> _logger;
    private readonly ZoneConfiguration _configuration;

    /// <summary>
    /// Filled only by Initialize, in the order the ids appear in the matching configuration list.
    /// </summary>
    private readonly List<IMainZoneItem> _topMenuItems;
    private readonly List<IMainZoneItem> _footerMenuItems;
    private readonly List<IMainZoneItem> _floatingMenuItems;
    private readonly List<IMainZoneItem> _invisibleMenuItems;

    /// <summary>
    /// Makes Initialize run once; later calls log at Debug level and leave the lists as they are.
    /// </summary>
    private bool _initialized;

    public MainZone(
        IOptions<ZoneConfiguration> configuration,
        IAppServiceProvider appServiceProvider,
        ILoggerFactory loggerFactory,
        ILogger<MainZone> logger)
    {
        _appServiceProvider = appServiceProvider;
        _loggerFactory = loggerFactory;
        _logger = logger;

        _configuration = configuration.Value;

        _topMenuItems = new List<IMainZoneItem>();
        _footerMenuItems = new List<IMainZoneItem>();
        _floatingMenuItems = new List<IMainZoneItem>();
        _invisibleMenuItems = new List<IMainZoneItem>();
    }

    /// <summary>
    /// Each access wraps the live list in a new read-only view, so callers see the contents as they
    /// stand at that moment but cannot add or remove items.
    /// </summary>
    public ReadOnlyCollection<IMainZoneItem> TopMenuItems => new(_topMenuItems);
    public ReadOnlyCollection<IMainZoneItem> FooterMenuItems => new(_footerMenuItems);
    public ReadOnlyCollection<IMainZoneItem> FloatingMenuItems => new(_floatingMenuItems);
    public ReadOnlyCollection<IMainZoneItem> InvisibleMenuItems => new(_invisibleMenuItems);

    public void Initialize()
    {
        if (_initialized)
        {
            LogAlreadyInitialized();
            return;
        }

        // OfType drops the null results returned for ids that failed or were not found, so a list
        // can end up shorter than its configuration list.
        _topMenuItems.AddRange(_configuration.TopMenu.Select(InitializeItem).OfType<IMainZoneItem>());
        _footerMenuItems.AddRange(_configuration.FooterMenu.Select(InitializeItem).OfType<MainZoneItemViewModel>());
        _floatingMenuItems.AddRange(_configuration.FloatingMenu.Select(InitializeItem).OfType<MainZoneItemViewModel>());
        _invisibleMenuItems.AddRange(_configuration.InvisibleMenu.Select(InitializeItem).OfType<MainZoneItemViewModel>());
        _initialized = true;
    }

    /// <summary>
    /// Catches any exception for a single id so one broken registration cannot abort the whole menu
    /// build.
    /// </summary>
    private IMainZoneItem? InitializeItem(string itemId)
    {
        try
        {
            return InitializeItemInternal(itemId);
        }
        catch (Exception e)
        {
            LogErrorWhileTryingToInitialize(e, itemId);
            return null;
        }
    }

    private IMainZoneItem? InitializeItemInternal(string itemId)
    {
        LogInitializingItem(itemId);

        // The scope is disposed when this method returns, so it serves only for looking up
        // registrations. The view and view model locators are created from the root provider.
        using var scope = _appServiceProvider.CreateScope();

        // When several registrations share the id, the first one whose IsAvailable returns true
        // wins. Registrations that are not available are skipped.
        var itemRegistration = scope
            .GetServices<Abstractions.Main.Configuration.MainZoneItemRegistration>()
            .ToArray()
            .FirstOrDefault(registration => registration.Id == itemId && registration.IsAvailable());

        if (itemRegistration is null)
        {
            LogCouldNotFindMainZoneItemToInitialize(itemId);
            return null;
        }

        var viewInstanceLocator = _appServiceProvider.CreateInstanceLocator<System.Windows.FrameworkElement>(itemRegistration.ViewType);
        var viewModel = _appServiceProvider.CreateInstanceLocator<object>(itemRegistration.ViewModelType);

        var viewModelInstanceLocator = new ViewViewModel(viewInstanceLocator, viewModel);

        LogFinishedItemInitialization(itemId);

        // The segment is parsed from the registration's NavigationUri.
        return new MainZoneItemViewModel(itemId, viewModelInstanceLocator, _loggerFactory.CreateLogger<MainZoneItemViewModel>())
        {
            Segment = new NavigationSegment(itemRegistration.NavigationUri.AsSpan()),
            AutomationId = itemRegistration.AutomationId,
            UserJourneyEvent = itemRegistration.UserJourneyEvent,
        };
    }

    /// <summary>
    /// Disposes every item in all four lists but does not clear the lists.
    /// </summary>
    public void Dispose()
    {
        foreach (var item in _topMenuItems)
            item.Dispose();

        foreach (var item in _footerMenuItems)
            item.Dispose();

        foreach (var item in _floatingMenuItems)
            item.Dispose();

        foreach (var item in _invisibleMenuItems)
            item.Dispose();
    }

    /// <summary>
    /// The logging source generator supplies the bodies of these partial methods, which write
    /// through the ILogger field.
    /// </summary>
    [LoggerMessage(
        EventId = 2011965674,
        Level = LogLevel.Error,
        Message = "Error while trying to initialize '{id}'")]
    private partial void LogErrorWhileTryingToInitialize(Exception exception, string id);

    [LoggerMessage(
        EventId = 942118575,
        Level = LogLevel.Debug,
        Message = "Initializing registration for '{item}'")]
    private partial void LogInitializingItem(string item);

    [LoggerMessage(
        EventId = 932592533,
        Level = LogLevel.Warning,
        Message = "Could not find main zone item '{id}' to initialize, ignoring")]
    private partial void LogCouldNotFindMainZoneItemToInitialize(string id);

    [LoggerMessage(
        EventId = 1131404060,
        Level = LogLevel.Debug,
        Message = "Finished initializing registration for '{item}'")]
    private partial void LogFinishedItemInitialization(string item);

    [LoggerMessage(
        EventId = 2083015031,
        Level = LogLevel.Debug,
        Message = "Already initialized")]
    private partial void LogAlreadyInitialized();
}
