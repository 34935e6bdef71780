/*
 * Wraps a lazily created view and its data context as one item of the main zone. It is a
 * Caliburn.Micro screen that forwards lifecycle and navigation calls to the data context only when
 * the data context implements the matching interface. ViewViewModel creates and binds both objects
 * on first use. InitializeDataContext then takes the view and replaces the default tooltip, icon
 * and availability states with the data context's own.
 */
using System.Windows;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Instance;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Lifecycle;
using BrareVan.LorbeRel.Shell.Abstractions.Main;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Arguments;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Uri;
using BrareVan.LorbeRel.Shell.Main.ViewModels.DefaultStates;

namespace BrareVan.LorbeRel.Shell.Main.ViewModels;

internal sealed partial class MainZoneItemViewModel
    : Screen,
        IMainZoneItem,
        INavigatableSegment,
        IOverrideNextNavigatable,
        ITabClickAware,
        IAvailabilityChangeAware,
        IBeforeNavigation,
        IAfterNavigation,
        IDisposable
{
    /// <summary>
    /// Every forwarding method reads DataContext through this object, so the first such read
    /// triggers creation.
    /// </summary>
    private readonly ViewViewModel _viewViewModel;
    private readonly ILogger _logger;

    private FrameworkElement _view;
    private readonly NavigationSegment _segment;
    private ITooltip _tooltip;
    private IIconState _iconState;
    private IAvailabilityState _availability;
    private readonly string _automationId;
    private readonly string _userJourneyEvent;

    public MainZoneItemViewModel(string id, ViewViewModel viewViewModel, ILogger logger)
    {
        _viewViewModel = viewViewModel;
        _logger = logger;

        Id = id;
        // These defaults keep bindings populated until InitializeDataContext runs. Any state the
        // data context does not implement keeps its default.
        _tooltip = new DefaultTooltip();
        _iconState = new DefaultIconState();
        _availability = new DefaultAvailability();
    }

    public string Id { get; }

    public FrameworkElement View
    {
        get => _view;
        private set
        {
            // Static Equals handles null, and it suppresses the change notification when the same
            // object is assigned again.
            if (Equals(_view, value))
            {
                return;
            }

            _view = value;
            NotifyOfPropertyChange();
        }
    }

    public NavigationSegment Segment
    {
        get => _segment;
        init
        {
            if (Equals(_segment, value))
            {
                return;
            }

            _segment = value;
            NotifyOfPropertyChange();
        }
    }

    public ITooltip Tooltip
    {
        get => _tooltip;
        private set
        {
            if (Equals(_tooltip, value))
            {
                return;
            }

            _tooltip = value;
            NotifyOfPropertyChange();
        }
    }

    public IIconState IconState
    {
        get => _iconState;
        private set
        {
            if (Equals(_iconState, value))
            {
                return;
            }

            _iconState = value;
            NotifyOfPropertyChange();
        }
    }

    public IAvailabilityState Availability
    {
        get => _availability;
        private set
        {
            if (Equals(_availability, value))
            {
                return;
            }

            _availability = value;
            NotifyOfPropertyChange();
        }
    }

    public required string AutomationId
    {
        get => _automationId;
        init
        {
            if (string.Equals(_automationId, value, StringComparison.Ordinal))
            {
                return;
            }

            _automationId = value;
            NotifyOfPropertyChange();
        }
    }

    public required string UserJourneyEvent
    {
        get => _userJourneyEvent;
        init
        {
            if (string.Equals(_userJourneyEvent, value, StringComparison.Ordinal))
            {
                return;
            }

            _userJourneyEvent = value;
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// Reading View first makes ViewViewModel create and bind the view and data context, so the
    /// type checks below inspect the same instance that is bound to the view.
    /// </summary>
    public void InitializeDataContext()
    {
        View = _viewViewModel.View;

        LogInitializingDataContextForName(Id);

        // Each check stands alone. A data context implementing only IIconState, for example,
        // replaces the icon state while the tooltip and availability keep their defaults.
        if (_viewViewModel.DataContext is ITooltip tooltip)
        {
            Tooltip = tooltip;
        }

        if (_viewViewModel.DataContext is IIconState iconState)
        {
            IconState = iconState;
        }

        if (_viewViewModel.DataContext is IAvailabilityState availability)
        {
            Availability = availability;
        }
    }

    /// <summary>
    /// Awaited, so navigation waits for the data context's own preparation. If the data context
    /// does not implement IBeforeNavigation, this completes at once.
    /// </summary>
    public async Task OnBeforeNavigation(NavigationArgs args, CancellationToken ct)
    {
        if (_viewViewModel.DataContext is IBeforeNavigation beforeNavigation)
        {
            await beforeNavigation.OnBeforeNavigation(args, ct);
        }
    }

    public async Task OnAfterNavigation(NavigationArgs args, CancellationToken ct)
    {
        if (_viewViewModel.DataContext is IAfterNavigation afterNavigation)
        {
            await afterNavigation.OnAfterNavigation(args, ct);
        }
    }

    /// <summary>
    /// Returns the data context, not this wrapper, as the next navigatable object. When the locator
    /// supplied no data context, this is a fresh empty object on each call.
    /// </summary>
    public object GetNext() => _viewViewModel.DataContext;

    protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
    {
        LogOnInitialize(Id);
        if (_viewViewModel.DataContext is IInitializeAware initializeAware)
        {
            await initializeAware.OnInitialize(cancellationToken);
        }
    }

    /// <summary>
    /// Caliburn's IActivate runs before the IActivateAware hook. A data context implementing both
    /// receives both calls, in that order.
    /// </summary>
    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        LogOnActivate(Id);
        if (_viewViewModel.DataContext is IActivate viewModelActivate)
        {
            await viewModelActivate.ActivateAsync(cancellationToken);
        }

        if (_viewViewModel.DataContext is IActivateAware activateAware)
        {
            await activateAware.OnActivate(cancellationToken);
        }
    }

    public async Task OnTabClicked(CancellationToken ct)
    {
        LogOnTabClicked(Id);
        if (_viewViewModel.DataContext is ITabClickAware tabClickAware)
        {
            await tabClickAware.OnTabClicked(ct);
        }
    }

    /// <summary>
    /// Unlike the other hooks, this logs only when the data context actually handles the change.
    /// </summary>
    public async Task OnAvailabilityChange(CancellationToken ct)
    {
        if (_viewViewModel.DataContext is IAvailabilityChangeAware availabilityChangeAware)
        {
            LogOnAvailabilityChange(Id);
            await availabilityChangeAware.OnAvailabilityChange(ct);
        }
    }

    /// <summary>
    /// Mirrors activation: IDeactivate receives the close flag first, then IDeactivateAware is
    /// notified without it.
    /// </summary>
    protected override async Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
    {
        LogOnDeactivate(Id);
        if (_viewViewModel.DataContext is IDeactivate viewModelDeactivate)
        {
            await viewModelDeactivate.DeactivateAsync(close, cancellationToken);
        }

        if (_viewViewModel.DataContext is IDeactivateAware deactivateAware)
        {
            await deactivateAware.OnDeactivate(cancellationToken);
        }
    }

    /// <summary>
    /// Disposal goes to ViewViewModel, which disposes both instance locators.
    /// </summary>
    public void Dispose() => _viewViewModel.Dispose();

    /// <summary>
    /// These are source-generated logging methods. The generator writes through the _logger field,
    /// and each message carries the item Id.
    /// </summary>
    [LoggerMessage(LogLevel.Debug, "Initializing data context for '{name}'")]
    private partial void LogInitializingDataContextForName(string name);

    [LoggerMessage(LogLevel.Debug, "OnInitialize: '{name}'")]
    private partial void LogOnInitialize(string name);

    [LoggerMessage(LogLevel.Debug, "OnActivate: '{name}'")]
    private partial void LogOnActivate(string name);

    [LoggerMessage(LogLevel.Debug, "OnTabClicked: '{name}'")]
    private partial void LogOnTabClicked(string name);

    [LoggerMessage(LogLevel.Debug, "OnAvailabilityChange: '{name}'")]
    private partial void LogOnAvailabilityChange(string name);

    [LoggerMessage(LogLevel.Debug, "OnDeactivate: '{name}'")]
    private partial void LogOnDeactivate(string name);
}

/// <summary>
/// Creates the view and data context from their locators once, on the first read of either
/// property, and binds them with Caliburn.Micro's ViewModelBinder.
/// </summary>
internal class ViewViewModel(IInstanceLocator<FrameworkElement> viewLocator, IInstanceLocator<object> dataContextLocator) : IDisposable
{
    private readonly object _lock = new();
    private readonly IInstanceLocator<FrameworkElement> _viewLocator = viewLocator;
    private readonly IInstanceLocator<object> _dataContextLocator = dataContextLocator;

    private FrameworkElement? _view;
    private object? _dataContext;
    private bool _initialized;

    public FrameworkElement View
    {
        get
        {
            EnsureInitialized();

            return _view!;
        }
    }

    public object DataContext
    {
        get
        {
            EnsureInitialized();

            // When the locator yields null, each read returns a new plain object. That object
            // implements none of the interfaces MainZoneItemViewModel checks, so all forwarding is
            // skipped.
            return _dataContext ?? new();
        }
    }

    private void EnsureInitialized()
    {
        if (_initialized)
        {
            return;
        }

        // Double-checked locking. The outer check skips the lock once initialized. The inner check
        // stops a thread that waited on the lock from creating a second view and data context.
        lock (_lock)
        {
            if (_initialized)
            {
                return;
            }

            _view = _viewLocator.GetInstance();
            _dataContext = _dataContextLocator.GetInstance();

            if (_dataContext is not null)
            {
                ViewModelBinder.Bind(_dataContext, _view, null);
            }

            // Set only after both instances exist, so if a locator throws, the wrapper stays
            // uninitialized and the next read tries again.
            _initialized = true;
        }
    }

    public void Dispose()
    {
        _viewLocator.Dispose();
        _dataContextLocator.Dispose();
    }
}
