/*
 * Runs the main screen's tabs. It fills three menu collections (top, footer, floating) from the
 * main zone, keeps one item active at a time, and switches tabs when the user clicks a tab, when a
 * URI navigation request arrives, or when an event message arrives. On initialization it reads the
 * zone's collections, sets up each item's data context and ties the floating items to this
 * screen's lifecycle. On activation it refreshes item availability and opens the stored default
 * tab, or else the first available tab. It then listens for feature-availability changes until it
 * is deactivated. Every lookup goes through GetAllItems, so on a tie the top items win over footer
 * items, and footer items win over floating items.
 */
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Lifecycle;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Navigation;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Uri;
using BrareVan.LorbeRel.Shell.Main.Managers;
using BrareVan.LorbeRel.Shell.Main.Zone;
using BrareVan.UI.Commands;
using LorbeRel.Application.ViewModels.Dashboard;
using LorbeRel.Core.Messages.Application;
using LorbeRel.Core.Messages.DefaultTab;
using LorbeRel.Core.Messages.EvriLix;
using LorbeRel.Core.Messages.Settings;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.Main;

namespace BrareVan.LorbeRel.Shell.Main.ViewModels;

internal sealed partial class OldMainScreenNavigationViewModel : Caliburn.Micro.Conductor<IMainZoneItem>.Collection.OneActive,
    IUiEventHandler<DisplayEvriLixTab>,
    IUiEventHandler<OpenSettings>,
    IEventHandler<SetDefaultTabRequest>,
    IEventHandler<DisplayDashboard>,
    IUiEventHandler<NavigationRequested>,
    INavigationContainer,
    INavigatableSegment,
    IOldMainScreenNavigationViewModel
{
    private readonly IEventFacade _eventFacade;
    private readonly ILogger _logger;
    private readonly INavigationService _navigationService;
    private readonly IMainZone _mainZone;
    /// <summary>
    /// Set only by the SetDefaultTabRequest handler and read only in ActivateDefaultTab, so a
    /// request that arrives after activation takes effect only on the next activation.
    /// </summary>
    private string? _defaultTabId;

    /// <summary>
    /// One shared empty collection, so the menu properties are never null before OnInitializeAsync
    /// runs; until then GetAllItems yields nothing.
    /// </summary>
    private static readonly ReadOnlyCollection<IMainZoneItem> _empty = new(new List<IMainZoneItem>());

    private ReadOnlyCollection<IMainZoneItem> _mainMenuItems = _empty;

    private ReadOnlyCollection<IMainZoneItem> _footerMenuItems = _empty;

    private ReadOnlyCollection<IMainZoneItem> _floatingMenuItems = _empty;

    /// <summary>
    /// Derived from FloatingMenuItems by id and null when no floating item has that id; the
    /// FloatingMenuItems setter therefore raises a change notification for this property as well.
    /// </summary>
    public IMainZoneItem? InAppNotificationsContainerViewModel =>
        FloatingMenuItems.FirstOrDefault(l => l.Id.Equals("in_app_notifications"));

    public ReadOnlyCollection<IMainZoneItem> MainMenuItems
    {
        get => _mainMenuItems;
        private set
        {
            // ReadOnlyCollection does not override Equals, so this compares references: assigning
            // the same instance again raises no notification, but a new collection with identical
            // items does.
            if (Equals(_mainMenuItems, value))
            {
                return;
            }

            _mainMenuItems = value;
            NotifyOfPropertyChange(nameof(MainMenuItems));
        }
    }

    public ReadOnlyCollection<IMainZoneItem> FooterMenuItems
    {
        get => _footerMenuItems;
        private set
        {
            if (Equals(_footerMenuItems, value))
            {
                return;
            }

            _footerMenuItems = value;
            NotifyOfPropertyChange(nameof(FooterMenuItems));
        }
    }

    public ReadOnlyCollection<IMainZoneItem> FloatingMenuItems
    {
        get => _floatingMenuItems;
        private set
        {
            if (Equals(_floatingMenuItems, value))
            {
                return;
            }

            _floatingMenuItems = value;
            NotifyOfPropertyChange(nameof(InAppNotificationsContainerViewModel));
            NotifyOfPropertyChange(nameof(FloatingMenuItems));
        }
    }

    public IAsyncRelayCommand MenuItemClickCommand { get; }

    /// <summary>
    /// Names this screen's segment in the navigation tree; INavigationContainer.GetChildren
    /// supplies the tabs beneath it.
    /// </summary>
    public NavigationSegment Segment { get; } = new("Main".AsSpan());

    public OldMainScreenNavigationViewModel(
        IEventFacade eventFacade,
        ILogger<OldMainScreenNavigationViewModel> logger,
        INavigationService navigationService,
        IMainZone mainZone,
        ICommandFactory commandFactory)
    {
        _eventFacade = eventFacade;
        _logger = logger;
        _navigationService = navigationService;
        _mainZone = mainZone;

        MenuItemClickCommand = commandFactory.Create<IMainZoneItem>(nameof(MenuItemClickCommand), OnMenuItemClickedAsync);
    }

    /// <summary>
    /// Does nothing for a null parameter or for the tab that is already active, so OnTabClicked
    /// never runs again for the current tab. The tab is activated before OnTabClicked is awaited,
    /// so the tab is already active when its click logic runs.
    /// </summary>
    private async Task OnMenuItemClickedAsync(IMainZoneItem? mainScreenTab, CancellationToken ct)
    {
        if (mainScreenTab is null)
        {
            return;
        }

        if (ReferenceEquals(mainScreenTab, ActiveItem))
        {
            return;
        }

        if (!string.IsNullOrEmpty(mainScreenTab.UserJourneyEvent))
        {
            _logger.LogUserJourneyEvent(mainScreenTab.UserJourneyEvent);
        }

        await ActivateItemAsync(mainScreenTab, ct);

        await mainScreenTab.OnTabClicked(ct);
    }

    public async Task Handle(OpenSettings e, CancellationToken ct)
    {
        // Does not activate the tab itself; it finds the tab whose URI matches the partial URI
        // "settings" and passes that tab's full URI to the navigation service. If no tab matches,
        // it logs an error and returns.
        var settingsTab = GetAllItems().FirstOrDefault(item => item.NavigationOptions.Uri.IsMatch(NavigationUri.FromPartialUri("settings")));
        if (settingsTab is null)
        {
            LogTabSettingsNotFoundForNavigation();
            return;
        }

        await _navigationService.NavigateTo(settingsTab.NavigationOptions.Uri);
    }

    public async Task Handle(DisplayEvriLixTab e, CancellationToken ct)
    {
        // Same lookup-and-navigate pattern as the settings handler, using the partial URI
        // "cloudStorage".
        var settingsTab = GetAllItems().FirstOrDefault(item => item.NavigationOptions.Uri.IsMatch(NavigationUri.FromPartialUri("cloudStorage")));
        if (settingsTab is null)
        {
            LogTabCloudStorageNotFoundForNavigation();
            return;
        }

        await _navigationService.NavigateTo(settingsTab.NavigationOptions.Uri);
    }

    public async Task Handle(DisplayDashboard e, CancellationToken cancellationToken)
    {
        // Same lookup-and-navigate pattern, using the partial URI "dashboard".
        var dashboardTab = GetAllItems().FirstOrDefault(item => item.NavigationOptions.Uri.IsMatch(NavigationUri.FromPartialUri("dashboard")));
        if (dashboardTab is null)
        {
            LogTabDashboardNotFoundForNavigation();
            return;
        }

        await _navigationService.NavigateTo(dashboardTab.NavigationOptions.Uri);
    }

    public Task Handle(SetDefaultTabRequest message, CancellationToken ct)
    {
        // Only stores the id; nothing is activated until the next OnActivateAsync.
        _defaultTabId = message.TabId;
        return Task.CompletedTask;
    }

    public async Task Handle(NavigationRequested notification, CancellationToken cancellationToken)
    {
        // Ignored while this conductor is inactive, so navigation cannot switch tabs on a main
        // screen that is not shown.
        if (!IsActive)
        {
            return;
        }

        // Takes the first item, in top-footer-floating order, that implements INavigateableByUri
        // and whose URI matches. If there is no match, or the match is not an IMainZoneItem, the
        // request is dropped silently.
        var tab = GetAllItems()
            .OfType<INavigateableByUri>()
            .FirstOrDefault(tab => tab.NavigationOptions.Uri.IsMatch(notification.Uri));
        if (tab is IMainZoneItem item)
        {
            await ActivateItemAsync(item, cancellationToken);
            // The tab is activated first and then receives the original source and URI, so it can
            // react to the specific target of the request.
            await item.OnActivateWith(new NavigationRequest { Source = notification.Source, Uri = notification.Uri }, cancellationToken).ConfigureAwait(false);
        }
    }

    public void SetToolTip(object sender)
    {
        // Only acts when the sender is a FrameworkElement bound to a main zone item and its
        // ToolTip is this specific tooltip control; in every other case it does nothing.
        if (sender is FrameworkElement { DataContext: IMainZoneItem item } &&
            ((FrameworkElement)sender).ToolTip is RalsaFen.Controls.Controls.ToolTip.ToolTip tooltip)
        {
            tooltip.Content = item.Tooltip.TooltipText;
        }
    }

    IEnumerable<object> INavigationContainer.GetChildren() => GetAllItems();

    protected override Task OnInitializeAsync(CancellationToken ct)
    {
        LogStartingInitializationOfMainZone();
        // Must run before the three collections are read below.
        _mainZone.Initialize();

        MainMenuItems = _mainZone.TopMenuItems;
        FooterMenuItems = _mainZone.FooterMenuItems;
        FloatingMenuItems = _mainZone.FloatingMenuItems;

        // Enumerates the properties just assigned, so every menu item, floating items included,
        // gets its data context set up.
        foreach (var item in GetAllItems())
        {
            item.InitializeDataContext();
        }

        // Only floating items are conducted with this screen and follow its activation; top and
        // footer items become active through ActivateItemAsync.
        foreach (var item in FloatingMenuItems)
        {
            Caliburn.Micro.ScreenExtensions.ConductWith(item, this);
        }

        LogFinishedInitialization();
        return Task.CompletedTask;
    }

    protected override async Task OnActivateAsync(CancellationToken ct)
    {
        LogActivatingMainZone();
        // Availability is refreshed before a tab is chosen, so ActivateFirstAvailableTab sees
        // current IsAvailable values.
        await UpdateMainScreenTabs(ct);

        if (!await ActivateDefaultTab())
        {
            await ActivateFirstAvailableTab(ct);
        }

        // Subscribed after the initial tab is chosen; OnDeactivateAsync removes this same handler.
        _eventFacade.Subscribe<FeatureAvailabilityChanged>(Handle);

        await base.OnActivateAsync(ct);
    }

    protected override Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
    {
        LogDeactivatingMainZone();
        _eventFacade.Unsubscribe<FeatureAvailabilityChanged>(Handle);

        return base.OnDeactivateAsync(close, cancellationToken);
    }

    /// <summary>
    /// Re-evaluates every item's availability but does not change which tab is active.
    /// </summary>
    private Task Handle(FeatureAvailabilityChanged notification, CancellationToken ct)
        => UpdateMainScreenTabs(ct);

    private async Task UpdateMainScreenTabs(CancellationToken ct)
    {
        // Awaits each item in turn, so items update one after another in top-footer-floating
        // order.
        foreach (var item in GetAllItems())
        {
            await item.OnAvailabilityChange(ct);
        }
    }

    /// <summary>
    /// Returns false when no id is stored or no tab matches, which lets OnActivateAsync fall back
    /// to the first available tab. The id is treated as a partial URI, so "settings" selects the
    /// same tab as OpenSettings. A matching tab is activated whether or not it is marked available.
    /// </summary>
    private async Task<bool> ActivateDefaultTab()
    {
        if (_defaultTabId is null)
        {
            return false;
        }

        LogActivatingDefaultTab(_defaultTabId);

        var @default = GetAllItems().FirstOrDefault(item =>
                        item.NavigationOptions.Uri.IsMatch(
                            NavigationUri.FromPartialUri(_defaultTabId)));
        if (@default is null)
        {
            LogFailedToFindAndActivateDefaultTab(_defaultTabId);
            return false;
        }

        await ActivateItemAsync(@default);
        return true;
    }

    /// <summary>
    /// Activates the first item whose IsAvailable is true. If no item is available, no tab is
    /// activated.
    /// </summary>
    private async Task ActivateFirstAvailableTab(CancellationToken ct)
    {
        foreach (var item in GetAllItems())
        {
            if (item.Availability.IsAvailable)
            {
                LogActivatingTab(item.Id);
                await ActivateItemAsync(item, ct);
                return;
            }
        }
    }

    /// <summary>
    /// A lazy iterator: it reads the three properties at enumeration time, so it reflects any
    /// collection assigned after the call.
    /// </summary>
    private IEnumerable<IMainZoneItem> GetAllItems()
    {
        foreach (var item in MainMenuItems)
        {
            yield return item;
        }

        foreach (var item in FooterMenuItems)
        {
            yield return item;
        }

        foreach (var item in FloatingMenuItems)
        {
            yield return item;
        }
    }

    /// <summary>
    /// The logging methods below are partial methods; the LoggerMessage source generator supplies
    /// their bodies, which write through the class's logger field.
    /// </summary>
    [LoggerMessage(Level = LogLevel.Error, Message = "Tab 'settings' not found for navigation")]
    partial void LogTabSettingsNotFoundForNavigation();

    [LoggerMessage(Level = LogLevel.Error, Message = "Tab 'cloudStorage' not found for navigation")]
    partial void LogTabCloudStorageNotFoundForNavigation();

    [LoggerMessage(Level = LogLevel.Error, Message = "Tab 'dashboard' not found for navigation")]
    partial void LogTabDashboardNotFoundForNavigation();

    [LoggerMessage(Level = LogLevel.Debug, Message = "Activating default tab '{id}'")]
    partial void LogActivatingDefaultTab(string id);

    [LoggerMessage(Level = LogLevel.Debug, Message = "Failed to find and activate default tab '{id}'")]
    partial void LogFailedToFindAndActivateDefaultTab(string id);

    [LoggerMessage(Level = LogLevel.Debug, Message = "Activating tab '{id}'")]
    partial void LogActivatingTab(string id);

    [LoggerMessage(Level = LogLevel.Debug, Message = "Starting initialization of main zone")]
    partial void LogStartingInitializationOfMainZone();

    [LoggerMessage(Level = LogLevel.Debug, Message = "Finished initialization of main zone")]
    partial void LogFinishedInitialization();

    [LoggerMessage(Level = LogLevel.Debug, Message = "Activating main zone")]
    partial void LogActivatingMainZone();

    [LoggerMessage(Level = LogLevel.Debug, Message = "Deactivating main zone")]
    partial void LogDeactivatingMainZone();
}
