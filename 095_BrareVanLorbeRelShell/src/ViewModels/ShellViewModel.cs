/*
 * Acts as the root view model of the main window. It conducts the title bar, the overlay and the
 * main navigation screen, and it answers in-process events by calling view-supplied callbacks,
 * setting the overlay tint flag or suggesting a reconnect. Window max size, resize mode and
 * top-bar variant are exposed as change-notifying state that the restrict and unrestrict methods
 * change together. The constructor sets up module layouts and the rule for when main-screen
 * notifications may show, and activation re-points the tracked main screen before the base
 * conductor activates.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions.Tracing;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;
using BrareVan.LorbeRel.Security.Certificates.App.Services;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.Shell.Main;
using BrareVan.LorbeRel.Shell.TitleBar.ViewModels;
using BrareVan.UI.Aurora.Controls.Controls.Layout;
using BrareVan.UI.Localization.Extensions;
using LorbeRel.Application.ViewModels.Shell;
using LorbeRel.Application.ViewModels.Shell.Messages;
using LorbeRel.Application.ViewModels.Tray;
using LorbeRel.Core.Interfaces.Instrumentation;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Messages.InAppNotifications;
using LorbeRel.Core.Messages.Settings;
using LorbeRel.Core.Messages.Shell;
using LorbeRel.Core.Messages.Tray;
using LorbeRel.Core.Models.Handlers;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Resources;
using IScreen = Caliburn.Micro.IScreen;

#pragma warning disable IDE0060

namespace BrareVan.LorbeRel.Shell.ViewModels;

public class ShellViewModel : Conductor<IScreen>.Collection.OneActive,
    IUiEventHandler<DismissWifiSecNotification>,
    IUiEventHandler<ShowShell>,
    IUiEventHandler<FocusApp>,
    IUiEventHandler<SetTopBarBackgroundColorRequested>,
    IEventHandler<OverlayStateChangeRequested>,
    IEventHandler<ReconnectRequiredNotification>,
    IShellViewModel,
    INavigationContainer
{
    /// <summary>
    /// SetDefaultWindowSize applies the height and width values; UnrestrictWindowControls later
    /// resets both limits to NaN.
    /// </summary>
    private const double DefaultWindowHeight = 700;
    private const double DefaultWindowWidth = 900;
    private const ResizeMode DefaultResizeMode = ResizeMode.CanResize;
    private const TopBarVariant DefaultTopBarVariant = TopBarVariant.Full;

    /// <summary>
    /// Makes the overlay flag update and its log entry from concurrent OverlayStateChangeRequested
    /// handlers run one at a time.
    /// </summary>
    private readonly object _overlayLock = new();

    private readonly IEventFacade _eventFacade;
    private readonly IWifiSecConfigStore _wifiSecConfig;
    private readonly UntrustedCertificateWarningService _untrustedCertificateWarningService;
    private readonly IMainScreenNavigationViewModel _mainScreenNavigationViewModel;
    private readonly IServerUnavailableHandler _serverUnavailableHandler;
    private readonly ILogger<ShellViewModel> _logger;

    private ResizeMode _currentResizeMode = ResizeMode.CanResize;
    /// <summary>
    /// These NaN starting values are the same values that UnrestrictWindowControls restores.
    /// </summary>
    private double _currentWindowMaxHeight = double.NaN;
    private double _currentWindowMaxWidth = double.NaN;
    private IScreen _mainScreen;
    private Action _showShellRequested;
    private Action _focusAppRequested;

    public ResizeMode CurrentResizeMode
    {
        get => _currentResizeMode;
        private set
        {
            // The equality guard keeps a repeated value from raising a change notification.
            if (_currentResizeMode == value)
            {
                return;
            }

            _currentResizeMode = value;
            NotifyOfPropertyChange();
        }
    }

    public double CurrentWindowMaxHeight
    {
        get => _currentWindowMaxHeight;
        private set
        {
            // NaN never equals itself, so setting NaN while the value is already NaN still raises
            // a notification.
            if (_currentWindowMaxHeight == value)
            {
                return;
            }

            _currentWindowMaxHeight = value;
            NotifyOfPropertyChange();
        }
    }

    public double CurrentWindowMaxWidth
    {
        get => _currentWindowMaxWidth;
        private set
        {
            if (_currentWindowMaxWidth == value)
            {
                return;
            }

            _currentWindowMaxWidth = value;
            NotifyOfPropertyChange();
        }
    }

    public TrayIconViewModel TrayIcon { get; }

    public ITitleBarViewModel TitleBarViewModel { get; }

    public OverlayViewModel OverlayViewModel { get; }

    public ShellViewModel(TrayIconViewModel trayIconViewModel,
        IEventFacade eventFacade,
        IWifiSecConfigStore wifiSecConfig,
        UntrustedCertificateWarningService untrustedCertificateWarningService,
        IMainScreenNavigationViewModel mainScreenNavigationViewModel,
        IServerUnavailableHandler serverUnavailableHandler,
        IEnumerable<ModuleConfigurationBuilder> modules,
        ILayoutManager layoutManager,
        ITitleBarViewModel titleBarViewModel,
        OverlayViewModel overlayViewModel,
        IPlatformProvider customPlatformProvider,
        IPreviewNotificationsValidation previewNotificationsValidation,
        IEnvironmentFacade environmentFacade,
        ILogger<ShellViewModel> logger)
    {
        _eventFacade = eventFacade;
        _wifiSecConfig = wifiSecConfig;
        TrayIcon = trayIconViewModel;
        _untrustedCertificateWarningService = untrustedCertificateWarningService;
        _serverUnavailableHandler = serverUnavailableHandler;
        TitleBarViewModel = titleBarViewModel;
        _logger = logger;

        OverlayViewModel = overlayViewModel;
        _mainScreenNavigationViewModel = mainScreenNavigationViewModel;
        // The same instance is held as _mainScreen so IsMainViewActive can compare ActiveItem
        // against it and GetChildren can yield it.
        _mainScreen = _mainScreenNavigationViewModel;
        OverlayViewModel.ConductWith(this);
        TitleBarViewModel.ConductWith(this);

        InitializeModules(modules, layoutManager);

        // Main-screen notifications are allowed only when preview validation passes, that screen
        // is active, it is this conductor's active item, and no overlay tint is showing. The
        // lambda reads these conditions again on every call.
        _mainScreenNavigationViewModel.CanShowMainScreenNotifications = () => previewNotificationsValidation.IsValidToNotify()
                                                                              && _mainScreenNavigationViewModel.IsActive
                                                                              && IsMainViewActive()
                                                                              && !ShowOverlayColor;

        PlatformProvider.Current = customPlatformProvider; // Need to be static for whole application, even if shell is re-created
    }

    public Action ShowShellRequested
    {
        get => _showShellRequested;
        set
        {
            // Delegate Equals compares target and method, so assigning the same handler again
            // raises no notification.
            if (Equals(_showShellRequested, value))
            {
                return;
            }

            _showShellRequested = value;
            NotifyOfPropertyChange();
        }
    }

    public Action FocusAppRequested
    {
        get => _focusAppRequested;
        set
        {
            if (Equals(_focusAppRequested, value))
            {
                return;
            }

            _focusAppRequested = value;
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// Besides the binding, this flag blocks main-screen notifications and is sent in the
    /// focus-changed message.
    /// </summary>
    public bool ShowOverlayColor
    {
        get => _showOverlayColor;
        set
        {
            if (_showOverlayColor == value)
            {
                return;
            }

            _showOverlayColor = value;
            NotifyOfPropertyChange();
        }
    }

    public bool IsInForeground
    {
        get => _isInForeground;
        set
        {
            if (_isInForeground == value)
            {
                return;
            }

            _isInForeground = value;
            NotifyOfPropertyChange();
        }
    }

    public bool IsApiMockActive { get; }

    public bool IsMainViewActive()
    {
        // True only when the shell itself is active and its current item is the main screen. For
        // example, an inactive shell returns false even when ActiveItem is the main screen.
        return IsActive && ActiveItem == _mainScreen;
    }

    #region IUiEventHandler

    public Task Handle(DismissWifiSecNotification message, CancellationToken cancellationToken)
    {
        return _wifiSecConfig.SetIsWifiSecIntroduced(true);
    }

    #endregion

    #region Abstraction

    private bool _isInForeground;
    private bool _showOverlayColor;

    /// <summary>
    /// The context argument is unused. A trace id is forced before the publish, so the handlers'
    /// log entries share it, and is cleared once the publish completes. The message carries the
    /// active item, the overlay flag and a fixed true.
    /// </summary>
    public async Task WindowFocusChanged(object? context = null)
    {
        LoggingTraceIdContext.ForceSet();

        await _eventFacade.Publish(
            new ApplicationFocusChangedMessage(ActiveItem, ShowOverlayColor, true));

        LoggingTraceIdContext.Clear();
    }

    public Task Handle(OverlayStateChangeRequested notification, CancellationToken cancellationToken)
    {
        lock (_overlayLock)
        {
            ShowOverlayColor = notification.Show;
            _logger.LogDebug("OverlayStateChangeRequested: Show={Show}", notification.Show);
        }

        return Task.CompletedTask;
    }

    public async Task Handle(ReconnectRequiredNotification notification, CancellationToken cancellationToken)
    {
        // In the background, a system notification is tried first, and the in-app suggestion
        // follows only if that returns false. In the foreground the notification call is skipped
        // by short-circuit and the in-app suggestion runs directly.
        if (!IsInForeground && await _serverUnavailableHandler.SuggestReconnectViaNotification())
        {
            return;
        }

        await _serverUnavailableHandler.SuggestReconnectViaApp();
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // Resets the tracked main screen to the navigation view model before the base conductor
        // activates its items.
        _mainScreen = _mainScreenNavigationViewModel;
        await base.OnActivateAsync(cancellationToken);
    }

    protected override Task OnInitializeAsync(CancellationToken cancellationToken)
    {
        // The window title comes from the translated resource key.
        DisplayName = TranslationKeys.Lorberel.GetEnumValue();
        return Task.CompletedTask;
    }

    protected override void OnViewReady(object view)
    {
        base.OnViewReady(view);
        // The certificate warning service is marked ready only after the base view-ready handling
        // has run.
        _untrustedCertificateWarningService.IsAppReady = true;
    }

    IEnumerable<object> INavigationContainer.GetChildren()
    {
        // Navigation sees the main screen as the only child; the title bar and overlay are not
        // yielded.
        yield return _mainScreen;
    }

    #endregion

    public Task Handle(ShowShell notification, CancellationToken cancellationToken)
    {
        // The view assigns this callback. If none is assigned, the request is dropped without
        // error.
        ShowShellRequested?.Invoke();
        return Task.CompletedTask;
    }

    public Task Handle(FocusApp notification, CancellationToken cancellationToken)
    {
        FocusAppRequested?.Invoke();
        return Task.CompletedTask;
    }

    public Task Handle(SetTopBarBackgroundColorRequested message, CancellationToken cancellationToken)
    {
        // The hex string is passed to the title bar unchanged.
        TitleBarViewModel.SetTopBarBackground(message.ColorHex);
        return Task.CompletedTask;
    }

    public void SetWindowResizeMode(ResizeMode mode)
    {
        CurrentResizeMode = mode;
    }

    public void SetDefaultWindowSize()
    {
        CurrentWindowMaxHeight = DefaultWindowHeight;
        CurrentWindowMaxWidth = DefaultWindowWidth;
    }

    /// <summary>
    /// Locks resizing and switches to the minimal top bar. The max-size limits are left as they
    /// are.
    /// </summary>
    public void RestrictWindowControls()
    {
        CurrentResizeMode = ResizeMode.NoResize;
        TitleBarViewModel.SetTopBarVariant(TopBarVariant.Minimal);
    }

    public void UnrestrictWindowControls()
    {
        // Undoes RestrictWindowControls and also clears the limits that SetDefaultWindowSize sets.
        // The resize mode is changed through SetWindowResizeMode.
        CurrentWindowMaxHeight = double.NaN;
        CurrentWindowMaxWidth = double.NaN;
        TitleBarViewModel.SetTopBarVariant(TopBarVariant.Full);
        SetWindowResizeMode(ResizeMode.CanResize);
    }

    public void HideShellWindow()
    {
        // The publish task is not awaited. It is handed to SafeIgnore with the logger, so this
        // method returns at once.
        _eventFacade.Publish(new ShellWindowHiddenMessage()).SafeIgnore(_logger);
    }

    private static void InitializeModules(IEnumerable<ModuleConfigurationBuilder> modules, ILayoutManager layoutManager)
    {
        // During construction, each module lays out its parts on the shared layout manager, in
        // enumeration order.
        foreach (var module in modules)
        {
            module.InitializeLayout(layoutManager);
        }
    }
}
