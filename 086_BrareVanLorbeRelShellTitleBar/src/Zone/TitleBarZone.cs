/*
 * Builds the title bar items from TitleBarItemRegistration entries resolved in a service scope.
 * For each registration it pairs a view chosen by content type with the registration's data
 * context type. It wraps them in a ViewViewModel and a TitleBarContentViewModel and appends the
 * result to an observable list. A failure on one registration is logged and does not stop the
 * rest. Each Initialize call appends to the existing list without clearing it.
 */
using System.Collections.ObjectModel;
using System.Windows;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.LorbeRel.Shell.Abstractions.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.TitleBar;
using BrareVan.LorbeRel.Shell.Abstractions.TitleBar.Configuration;
using BrareVan.LorbeRel.Shell.TitleBar.ViewModels;
using BrareVan.LorbeRel.Shell.TitleBar.Views;

namespace BrareVan.LorbeRel.Shell.TitleBar.Zone;

internal partial class TitleBarZone : ITitleBarZone
{
    private readonly IAppServiceProvider _serviceProvider;
    private readonly ILogger<TitleBarZone> _logger;
    private readonly ObservableCollection<TitleBarContentViewModel> _items;

    public TitleBarZone(IAppServiceProvider serviceProvider, ILogger<TitleBarZone> logger)
    {
        _serviceProvider = serviceProvider;
        _logger = logger;
        _items = new ObservableCollection<TitleBarContentViewModel>();
    }

    /// <summary>
    /// Every read returns a new read-only wrapper over the same backing list, so later additions
    /// still show through it.
    /// </summary>
    public ReadOnlyObservableCollection<TitleBarContentViewModel> Items => new(_items);

    public void Initialize()
    {
        // The scope is disposed when Initialize returns. Registrations are read inside it, while
        // the instance locators are created from _serviceProvider.
        using var scope = _serviceProvider.CreateScope();
        var registrations = scope.GetServices<TitleBarItemRegistration>();

        LogInitializing();
        foreach (var registration in registrations)
        {
            InitializeItem(registration, scope);
        }
        
        LogFinishedInitializing();
    }

    private void InitializeItem(TitleBarItemRegistration registration, ICombinedServiceScope scope)
    {
        // Any exception is logged with the content type and swallowed, and no item is added for
        // that registration. This includes the exceptions GetViewType throws for Undefined or
        // unknown types.
        try
        {
            LogInitializingItem(registration.ContentType);
            InitializeInternal(registration);
        }
        catch (Exception e)
        {
            LogErrorInitializing(e, registration.ContentType);
        }
    }

    private void InitializeInternal(TitleBarItemRegistration registration)
    {
        // Instances are taken from these locators in ViewViewModel.EnsureInitialized. The
        // TitleBarContentViewModel constructor reaches it by reading View, so creation failures
        // also end up in InitializeItem's catch.
        var dataContextLocator = _serviceProvider.CreateInstanceLocator<object>(registration.DataContextType);
        var viewLocator = _serviceProvider.CreateInstanceLocator<FrameworkElement>(GetViewType(registration.ContentType));
        var viewWithDataContext = new ViewViewModel(viewLocator, dataContextLocator);
        var item = new TitleBarContentViewModel(viewWithDataContext, registration.ContentType);
        _items.Add(item);
    }

    private static Type GetViewType(TitleBarContentType contentType)
    {
        // Maps each content type to its view class, so TextInput yields SearchInputView.
        // Undefined, and any value outside the listed cases, throws.
        var viewType = contentType switch
        {
            TitleBarContentType.Undefined => throw new InvalidOperationException($"Undefined TitleBar content requested of type {contentType}"),
            TitleBarContentType.TextInput => typeof(SearchInputView),
            TitleBarContentType.RightButton => typeof(RightButtonView),
            TitleBarContentType.LeftButton => typeof(LeftButtonView),
            _ => throw new ArgumentOutOfRangeException($"Unknown TitleBar content requested of type {contentType}")
        };
        return viewType;
    }

    [LoggerMessage(LogLevel.Debug, "Initializing title bar")]
    private partial void LogInitializing();

    [LoggerMessage(LogLevel.Debug, "Finished initializing title bar")]
    private partial void LogFinishedInitializing();

    [LoggerMessage(LogLevel.Debug, "Initializing {item}")]
    private partial void LogInitializingItem(TitleBarContentType item);

    [LoggerMessage(LogLevel.Error, "Error initializing {id}")]
    private partial void LogErrorInitializing(Exception e, TitleBarContentType id);
}
