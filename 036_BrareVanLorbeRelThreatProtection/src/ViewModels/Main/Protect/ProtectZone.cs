using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Protect.Zone.Configuration;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.LorbeRel.Shell.Abstractions.Extensions;
using BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Protect.Resolvers;

#nullable enable
namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Protect;

// Manages the items shown on the protect zone's page together with their lifetimes.
//
// The fact that we do all the lifetime management ourselves is a conscious choice
// that is done to maximize performance and reduce memory consumption.
public partial class ProtectZone : IDisposable
{
    /// <summary>
    /// Static, so the lock is shared by every ProtectZone instance, not only this one.
    /// </summary>
    private static readonly object _initializationLock = new();

    private readonly IAppServiceProvider _serviceProvider;
    private readonly ILogger<ProtectZone> _logger;
    private readonly ILoggerFactory _loggerFactory;
    private bool _initialized;

    public ProtectZone(
        IAppServiceProvider serviceProvider,
        ILogger<ProtectZone> logger,
        ILoggerFactory loggerFactory)
    {
        _serviceProvider = serviceProvider;
        _logger = logger;
        _loggerFactory = loggerFactory;

        // Start with an empty array to avoid nullability issues
        Items = Array.Empty<ProtectZoneItemViewModel>();
    }

    /// <summary>
    /// Empty until InitializeItems succeeds; it is replaced once and then never changes.
    /// </summary>
    internal IReadOnlyCollection<ProtectZoneItemViewModel> Items { get; private set; }

    /// <summary>
    /// Builds the item list once; repeated calls only log and return.
    /// </summary>
    public void InitializeItems()
    {
        // Cheap check without the lock for the common already-initialized case; it is repeated
        // inside the lock because another thread may finish first.
        if (_initialized)
        {
            LogAlreadyInitialized();
            return;
        }

        // We lock here to avoid rare but nasty cases where multiple threads try to
        // initialize the zone at the same time (most likely UI and background threads).
        lock (_initializationLock)
        {
            if (_initialized)
            {
                LogAlreadyInitialized();
                return;
            }

            LogInitializing();

            // Higher Weight comes first, so registration weight sets the display order; equal
            // weights keep the order the registrations came in.
            var items = RetrieveRegistrations()
                .OrderByDescending(static i => i.Weight)

                // Some initializations might fail for different reasons.
                // In that case we are supposed to not notify people by throwing,
                // but rather just skip that item gracefully for now since we don't
                // consider that a critical error.
                .Select(InitializeItem)
                .Where(static initialized => initialized != null);

            // This is guaranteed to occur only once, so it's safe to initialize
            // the list here in a locking context
            Items = new ReadOnlyCollection<ProtectZoneItemViewModel>(items.ToArray()!);

            // Set only after Items is assigned, so a thread that sees true also finds the finished
            // list.
            _initialized = true;
        }
    }

    /// <summary>
    /// Turns any failure of a single item into null so one broken registration cannot stop the
    /// others.
    /// </summary>
    private ProtectZoneItemViewModel? InitializeItem(ProtectZoneItemRegistration item)
    {
        try
        {
            return InitializeItemInternal(item);
        }
        catch (Exception e)
        {
            // We are not supposed to crash on any ProtectZone item initialization issue
            LogErrorInitializingItem(e);
            return null;
        }
    }

    private ProtectZoneItemRegistration[] RetrieveRegistrations()
    {
        LogRetrievingRegistrations();
        // The scope is disposed on return; the array is materialized first so the registrations
        // are read while it is still live.
        using var scope = _serviceProvider.CreateScope();
        return scope.GetServices<ProtectZoneItemRegistration>().ToArray();
    }

    private ProtectZoneItemViewModel InitializeItemInternal(ProtectZoneItemRegistration registration)
    {
        var viewLocator = _serviceProvider.CreateInstanceLocator<FrameworkElement>(registration.ViewType);
        // A registration without a view-model type gets an empty locator instead of a resolved
        // instance.
        var viewModelLocator = registration.ViewModelType == null
            ? EmptyInstanceLocator.Instance
            : _serviceProvider.CreateInstanceLocator<object>(registration.ViewModelType);

        var viewWithDataContext = new ViewWithDataContext(viewLocator, viewModelLocator);
        return new ProtectZoneItemViewModel(viewWithDataContext,
            _loggerFactory.CreateLogger<ProtectZoneItemViewModel>());
    }

    #region IDisposable

    /// <summary>
    /// Disposes each item's view and view model; before initialization Items is empty and this does
    /// nothing.
    /// </summary>
    public void Dispose()
    {
        foreach (var item in Items)
        {
            item.Dispose();
        }
    }

    #endregion

    [LoggerMessage(Level = LogLevel.Debug, Message = "Protect zone already initialized")]
    private partial void LogAlreadyInitialized();

    [LoggerMessage(Level = LogLevel.Debug, Message = "Initializing protect zone")]
    private partial void LogInitializing();

    [LoggerMessage(
        Level = LogLevel.Error,
        Message = "Error while trying to initialize protect zone item, skipping")]
    private partial void LogErrorInitializingItem(Exception e);

    [LoggerMessage(Level = LogLevel.Debug, Message = "Retrieving protect zone registrations")]
    private partial void LogRetrievingRegistrations();
}
