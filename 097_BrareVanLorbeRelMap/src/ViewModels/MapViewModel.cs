/*
 * Drives the map view. It loads configuration when the screen initializes and loads pins on the
 * first activation, then keeps a focus point that decides where the map pans. Updates come from
 * pins-service events, event-facade notifications about VPN state and the recommended server, and
 * feature-config changes. Each handler refreshes VpnState, then pans, zooms or collapses the map
 * through delegates that the view stores on MapControls. Commands handle expanding, collapsing,
 * pin selection and connect requests. Much of the focusing is queued with the dispatcher's
 * BeginInvoke, so it runs after the current handler returns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Map.Controls;
using BrareVan.LorbeRel.Map.Controls.Enums;
using BrareVan.LorbeRel.Map.Services;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using BrareVan.LorbeRel.Vpn.Contracts.Requests;
using BrareVan.UI.Commands;
using BrareVan.UI.Localization.Interfaces;
using LorbeRel.Application.ViewModels.Connection.Dashboard.Services.State;
using LorbeRel.Application.ViewModels.Connection.Dashboard.ViewModels;
using LorbeRel.Application.ViewModels.Connection.Dashboard.ViewModels.States;
using LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Messages.Servers;
using LorbeRel.Core.Models;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Geo;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.Vpn;
using Microsoft.Extensions.Logging.Abstractions;

#nullable enable

namespace BrareVan.LorbeRel.Map.ViewModels;

internal class MapViewModel : Screen
{
    private readonly IMapConfigurationProvider _mapConfigurationProvider;
    private readonly IPinsService _pinsService;
    private readonly IEventFacade _eventFacade;
    private readonly IConnectionStateService _connectionStateService;
    private readonly IVpnConnectionStateService _vpnConnectionStateService;
    private readonly IOptionsMonitor<LorbeRelFeatureConfig> _featureConfig;
    private readonly IRecommendedServer _recommendedServer;
    private readonly IBridaLiaAnalytics _analytics;
    private readonly IUiConnectionParametersBuilder<IVpnTarget> _uiConnectionParametersBuilder;
    private readonly ICardLayoutStateController _cardLayoutStateController;
    private readonly IDispatcher _dispatcher;
    private readonly ILogger _logger;

    /// <summary>
    /// _focusPoint is the target for the next pan. _lastFocusPoint is the last point actually
    /// panned or zoomed to, and ZoomAndPan compares the two to skip a repeated pan.
    /// </summary>
    private Coordinates? _focusPoint;
    private Coordinates? _lastFocusPoint;
    /// <summary>
    /// Starts completed so the first activation begins loading. While a load is running, further
    /// activations do not start another. After it finishes, including after a logged failure, the
    /// next activation runs it again.
    /// </summary>
    private Task _mapDataInitialization = Task.CompletedTask;

    public BindableCollection<PinModel> Pins { get; } = new();
    /// <summary>
    /// Holds delegates that the view fills in. Every call site uses ?.Invoke, so each call does
    /// nothing until the view has set that delegate.
    /// </summary>
    public MapControls MapControls { get; } = new();

    public ILogger ZoomLogger { get; }

    public IAsyncRelayCommand ExpandMapCommand { get; }
    public IAsyncRelayCommand CollapseMapCommand { get; }
    public IAsyncRelayCommand<PinModel> PinClickCommand { get; }
    public IAsyncRelayCommand ConnectCommand { get; }
    public IAsyncRelayCommand ReconnectCommand { get; }
    public IAsyncRelayCommand SwitchLocationCommand { get; }
    public ICommand ClosePinPopupCommand { get; }
    public IAsyncRelayCommand ZoomInCommand { get; }
    public IAsyncRelayCommand ZoomOutCommand { get; }

    private MapConfiguration? _MapConfiguration;
    /// <summary>
    /// Like the other bindable properties below, PropertyChanged is raised only when the new value
    /// differs from the stored one.
    /// </summary>
    public MapConfiguration? MapConfiguration
    {
        get => _MapConfiguration;
        set
        {
            if (EqualityComparer<MapConfiguration>.Default.Equals(_MapConfiguration, value))
            {
                return;
            }

            _MapConfiguration = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(MapConfiguration)));
        }
    }

    private bool _IsExpandedMapSupported;
    public bool IsExpandedMapSupported
    {
        get => _IsExpandedMapSupported;
        set
        {
            if (_IsExpandedMapSupported == value)
            {
                return;
            }

            _IsExpandedMapSupported = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsExpandedMapSupported)));
        }
    }

    private MapState _MapState;
    public MapState MapState
    {
        get => _MapState;
        set
        {
            if (_MapState == value)
            {
                return;
            }

            _MapState = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(MapState)));
        }
    }

    private VpnState _VpnState;
    public VpnState VpnState
    {
        get => _VpnState;
        set
        {
            if (_VpnState == value)
            {
                return;
            }

            _VpnState = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(VpnState)));
        }
    }

    private PinModel? _SelectedPin;
    public PinModel? SelectedPin
    {
        get => _SelectedPin;
        set
        {
            if (Equals(_SelectedPin, value))
            {
                return;
            }

            _SelectedPin = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(SelectedPin)));
        }
    }

    private bool _IsPinPopoverOpen;
    public bool IsPinPopoverOpen
    {
        get => _IsPinPopoverOpen;
        set
        {
            if (_IsPinPopoverOpen == value)
            {
                return;
            }

            _IsPinPopoverOpen = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsPinPopoverOpen)));
        }
    }

    public MapViewModel(
        IMapConfigurationProvider mapConfigurationProvider,
        ILoggerFactory loggerFactory,
        ILogger<MapViewModel> logger,
        IPinsService pinsService,
        IEventFacade eventFacade,
        IConnectionStateService connectionStateService,
        IVpnConnectionStateService vpnConnectionStateService,
        IOptionsMonitor<LorbeRelFeatureConfig> featureConfig,
        IRecommendedServer recommendedServer,
        ICommandFactory commandFactory,
        IBridaLiaAnalytics analytics,
        IUiConnectionParametersBuilder<IVpnTarget> uiConnectionParametersBuilder,
        ICardLayoutStateController cardLayoutStateController,
        IDispatcher dispatcher,
        ITranslationProvider translationProvider)
    {
        _mapConfigurationProvider = mapConfigurationProvider;
        _pinsService = pinsService;
        _eventFacade = eventFacade;
        _connectionStateService = connectionStateService;
        _vpnConnectionStateService = vpnConnectionStateService;
        _featureConfig = featureConfig;
        _recommendedServer = recommendedServer;
        _analytics = analytics;
        _uiConnectionParametersBuilder = uiConnectionParametersBuilder;
        _cardLayoutStateController = cardLayoutStateController;
        _dispatcher = dispatcher;
        _logger = logger;

        ZoomLogger = loggerFactory.CreateLogger("MapZoomControl");

        // These handlers are attached once per instance, in the constructor, and are not tied to
        // activation or deactivation.
        _pinsService.PinStateChanged += PinsServiceOnPinStateChanged;
        _pinsService.PinsStatesChanged += PinsServiceOnPinsStatesChanged;

        ExpandMapCommand = commandFactory.Create("ExpandMapCommand", ExpandMap);
        CollapseMapCommand = commandFactory.Create("CollapseMapCommand", CollapseMap);
        PinClickCommand = commandFactory.Create<PinModel>("PinClickCommand", HandlePinClick);
        ClosePinPopupCommand = commandFactory.Create("ClosePinPopupCommand", ClosePinPopup);
        // The three connect-style commands share Connect and differ only in the item name sent to
        // analytics.
        ConnectCommand = commandFactory.Create("ConnectCommand", async ct => await Connect("connect", ct));
        ReconnectCommand = commandFactory.Create("ReconnectCommand", async ct => await Connect("reconnect", ct));
        SwitchLocationCommand = commandFactory.Create("SwitchLocationCommand", async ct => await Connect("switch_location", ct));
        ZoomInCommand = commandFactory.Create("ZoomInCommand", ZoomIn);
        ZoomOutCommand = commandFactory.Create("ZoomOutCommand", ZoomOut);

        _featureConfig.OnChange(OnFeatureConfigChanged);

        translationProvider.ExecuteOnLanguageChanged(HandleLanguageChanged);
    }

    protected override Task OnInitializeAsync(CancellationToken cancellationToken)
    {
        // Caliburn runs OnInitializeAsync once, before the first activation. ZoomAndPan
        // dereferences MapConfiguration with !, so it has to be set before the view loads.
        MapConfiguration = _mapConfigurationProvider.GetMapConfiguration();
        return base.OnInitializeAsync(cancellationToken);
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // Read again on every activation. OnFeatureConfigChanged keeps the value current in
        // between.
        IsExpandedMapSupported = _featureConfig.CurrentValue.IsExpandedMapEnabled;

        _eventFacade.Subscribe<RecommendedServerChanged>(HandleRecommendedServerChanged);
        // Unsubscribing first means repeated activations never register the handler twice. This
        // subscription is not removed in OnDeactivateAsync, so VPN state changes are still handled
        // while the screen is inactive.
        _eventFacade.Unsubscribe<VpnConnectionStateChanged>(HandleVpnConnectionStateChanged);
        _eventFacade.Subscribe<VpnConnectionStateChanged>(HandleVpnConnectionStateChanged);
        VpnState = _vpnConnectionStateService.VpnState;

        if (_mapDataInitialization.IsCompleted)
        {
            _mapDataInitialization = InitializeMapData();
        }

        await base.OnActivateAsync(cancellationToken);
    }

    protected override async Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
    {
        // Only the recommended-server subscription is removed here.
        _eventFacade.Unsubscribe<RecommendedServerChanged>(HandleRecommendedServerChanged);
        await base.OnDeactivateAsync(close, cancellationToken);
    }

    protected override void OnViewLoaded(object view)
    {
        base.OnViewLoaded(view);
        // Forced, because the view has just set its MapControls delegates and nothing has panned
        // yet, even if _focusPoint equals _lastFocusPoint.
        ZoomAndPan(true);
    }

    /// <summary>
    /// Always zooms to the default scale first, then pans only when the focus point has changed or
    /// isForce is true. For example, if both points are the same city and isForce is false, the map
    /// only resets its zoom.
    /// </summary>
    private void ZoomAndPan(bool isForce = false)
    {
        MapControls.ZoomToCenter?.Invoke(MapConfiguration!.DefaultScale);

        if (_focusPoint == _lastFocusPoint && !isForce)
        {
            return;
        }

        MapControls.AnimatedPanToPoint?.Invoke(_focusPoint);
        _lastFocusPoint = _focusPoint;
    }

    private Task ExpandMap(CancellationToken cancellationToken)
    {
        _analytics.ButtonClicked("map", "expand");
        ChangeMapState(MapState.Expanded);
        return Task.CompletedTask;
    }

    private Task CollapseMap(CancellationToken cancellationToken)
    {
        _analytics.ButtonClicked("map", "close");
        ChangeMapState(MapState.Collapsed);
        return Task.CompletedTask;
    }

    /// <summary>
    /// Pans to the pin before selecting it and opening the popover, which then shows SelectedPin.
    /// </summary>
    private async Task HandlePinClick(PinModel? pinModel, CancellationToken cancellationToken)
    {
        if (pinModel == null)
        {
            return;
        }

        MapControls.AnimatedPanToPoint?.Invoke(pinModel.Coordinates);
        SelectedPin = pinModel;
        IsPinPopoverOpen = true;
    }

    private Task ClosePinPopup(CancellationToken arg)
    {
        IsPinPopoverOpen = false;
        return Task.CompletedTask;
    }

    /// <summary>
    /// Works on the pin selected by HandlePinClick and does nothing if no pin is selected.
    /// </summary>
    private async Task Connect(string itemName, CancellationToken token)
    {
        if (SelectedPin == null)
        {
            return;
        }

        // Setting the focus point here makes later pans, for example from ZoomAndPan, target the
        // chosen pin.
        _focusPoint = SelectedPin.Coordinates;
        _analytics.ButtonClicked("map", itemName);

        var uiConnectParameters = await _uiConnectionParametersBuilder.Build(
            target: SelectedPin.VpnTarget,
            source: ConnectionSource.PinClick,
            isAutoConnect: false);

        // The request is published without awaiting its handling, so the map collapses straight
        // away rather than after the connection completes.
        _eventFacade.PublishAndForget(new LegacyConnectionRequested(uiConnectParameters), token);

        ChangeMapState(MapState.Collapsed);
    }

    private Task ZoomIn(CancellationToken cancellationToken)
    {
        MapControls.StepZoomIn?.Invoke();
        return Task.CompletedTask;
    }

    private Task ZoomOut(CancellationToken cancellationToken)
    {
        MapControls.StepZoomOut?.Invoke();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Sets MapState directly instead of calling ChangeMapState. The card layout, the popover and
    /// the focus are therefore left as they were.
    /// </summary>
    private void OnFeatureConfigChanged(LorbeRelFeatureConfig config)
    {
        IsExpandedMapSupported = config.IsExpandedMapEnabled;

        if (!IsExpandedMapSupported)
        {
            MapState = MapState.Collapsed;
        }
    }

    private Task HandleRecommendedServerChanged(
        RecommendedServerChanged notification,
        CancellationToken token)
    {
        VpnState = _vpnConnectionStateService.VpnState;

        // The recommended server moves the focus only while disconnected. Otherwise the active
        // connection's pin stays in focus.
        if (_vpnConnectionStateService.VpnState == VpnState.Disconnected)
        {
            _focusPoint = notification.RecommendedServer.MetaData.Coordinates;
            ZoomAndPan();
        }

        return Task.CompletedTask;
    }

    private async Task HandleVpnConnectionStateChanged(
        VpnConnectionStateChanged notification,
        CancellationToken token)
    {
        VpnState = _vpnConnectionStateService.VpnState;

        // On a disconnect that is not part of a reconnect, the focus moves to the recommended
        // server. During a reconnect the Disconnected state falls through to the else branch
        // below. There FocusActiveConnectionPoint sees a non-active state and force-pans to the
        // existing _focusPoint.
        if (notification.State.State == VpnState.Disconnected
            && _connectionStateService.State.State != ConnectionState.Reconnecting)
        {
            _focusPoint = (await _recommendedServer.GetRecommendedServer()).MetaData.Coordinates;
            ZoomAndPan();
            return;
        }

        // The `is` pattern binds tighter than &&, so this collapses only an expanded map.
        // ChangeMapState then queues the refocus itself.
        if (notification.State.State is VpnState.Connecting or VpnState.Connected or VpnState.Disconnecting
            && MapState == MapState.Expanded)
        {
            ChangeMapState(MapState.Collapsed);
        }
        else
        {
            FocusToActiveConnectionPoint();
        }
    }

    private void HandleLanguageChanged(object? sender, EventArgs e)
    {
        // Display names are reapplied to the existing pins through BeginInvoke, so the update runs
        // on the dispatcher.
        _dispatcher.BeginInvoke(() => _pinsService.ApplyDisplayNames(Pins));
    }

    private void PinsServiceOnPinsStatesChanged(object? sender, PinModel[] e)
    {
        VpnState = _vpnConnectionStateService.VpnState;

        foreach (var pinModel in e)
        {
            // Pins are matched by CityId and only their State is copied. Pins from the event that
            // are not in Pins are ignored.
            var foundPin = Pins.FirstOrDefault(x => x.CityId == pinModel.CityId);

            if (foundPin != null)
            {
                foundPin.State = pinModel.State;
            }
        }
    }

    private void PinsServiceOnPinStateChanged(object? sender, PinStateChangedEventArgs e)
    {
        VpnState = _vpnConnectionStateService.VpnState;

        var foundPin = Pins.FirstOrDefault(x => x.CityId == e.PinModel.CityId);

        if (foundPin != null)
        {
            foundPin.State = e.PinModel.State;
        }

        // Connecting and Connected pins either zoom and pan to a new location, or just zoom in
        // when the pin is already the last focus. The queued FocusToActiveConnectionPoint runs
        // after these direct animations. A Disabled pin resets the scale, and every other state
        // does nothing more.
        switch (e.PinModel.State)
        {
            case PinState.Connecting:
            case PinState.Connected:
            {
                if (e.PinModel.Coordinates != _lastFocusPoint)
                {
                    FocusToActiveConnectionPoint();
                    MapControls.AnimatedZoomAndPanToPoint?.Invoke(e.PinModel.Coordinates);
                    _lastFocusPoint = e.PinModel.Coordinates;
                }
                else
                {
                    FocusToActiveConnectionPoint();
                    MapControls.AnimatedZoomIn?.Invoke();
                }

                break;
            }
            case PinState.Disabled:
                MapControls.AnimatedResetToDefaultScale?.Invoke();
                break;
        }
    }

    private void ChangeMapState(MapState newState)
    {
        // Every state other than Expanded maps to the default card layout.
        _cardLayoutStateController.SetState(
            newState == MapState.Expanded
                ? CardLayoutState.Expanded
                : CardLayoutState.Default);

        // close popup when map is collapsed
        IsPinPopoverOpen &= newState == MapState.Expanded;

        MapState = newState;
        // Refocuses after the layout change so the map centres on the active connection, or on the
        // focus point, in its new size.
        FocusToActiveConnectionPoint();
    }

    /// <summary>
    /// Runs on the dispatcher. If the view provides InvokeAfterNextViewportSizeChange, focusing
    /// waits until the viewport has resized after an expand or collapse. Otherwise it focuses
    /// immediately.
    /// </summary>
    private void FocusToActiveConnectionPoint()
    {
        _dispatcher.BeginInvoke(() =>
        {
            if (MapControls.InvokeAfterNextViewportSizeChange is { } invokeAfterViewportChange)
            {
                invokeAfterViewportChange(FocusActiveConnectionPoint);
            }
            else
            {
                FocusActiveConnectionPoint();
            }
        });
    }

    private async Task InitializeMapData()
    {
        try
        {
            // Pins are fetched only when the list is empty, so reactivations keep the existing pin
            // objects and their states. Clear keeps the list free of duplicates.
            if (Pins.Count == 0)
            {
                var pins = await _pinsService.GetPins();
                Pins.Clear();
                Pins.AddRange(pins);
            }

            // The focus point is resolved before focusing, because FocusActiveConnectionPoint's
            // non-active branch pans to _focusPoint.
            await InitializeFocusPoint();

            FocusActiveConnectionPoint();
        }
        catch (Exception e)
        {
            // Errors from fetching pins or the recommended server are logged and not rethrown, so
            // activation is never failed by this task.
            _logger.LogError(e, "Failed to initialize map pins and focus point");
        }
    }

    private void FocusActiveConnectionPoint()
    {
        // When the VPN is Connected, the first pin whose state is Connected becomes the focus.
        // When it is Connecting, the first Connecting pin does. If no pin has that state yet, the
        // last focus point is reused.
        if (_vpnConnectionStateService.VpnState is VpnState.Connected or VpnState.Connecting)
        {
            var currentState = _vpnConnectionStateService.VpnState == VpnState.Connected
                ? PinState.Connected
                : PinState.Connecting;

            _focusPoint = Pins.FirstOrDefault(p => p.State == currentState)?.Coordinates ?? _lastFocusPoint;

            MapControls.AnimatedZoomAndPanToPoint?.Invoke(_focusPoint);
        }
        else
        {
            // For any other state, the map force-pans to the current _focusPoint at the default
            // scale.
            ZoomAndPan(true);
        }
    }

    private async Task InitializeFocusPoint()
    {
        // While connected, connecting or reconnecting, the active server supplies the focus.
        // Otherwise the recommended server, fetched asynchronously, supplies it.
        var activeServer = _vpnConnectionStateService.VpnState is VpnState.Connected or VpnState.Connecting
                           || _connectionStateService.State.State == ConnectionState.Reconnecting
            ? _vpnConnectionStateService.ActiveServer
            : await _recommendedServer.GetRecommendedServer();

        // A null server, null coordinates, or a latitude and longitude that are both zero leave
        // _focusPoint at its previous value.
        if (activeServer is { } server
            && server.MetaData.Coordinates is { } coordinates
            && (coordinates.Latitude != 0 || coordinates.Longitude != 0))
        {
            _focusPoint = server.MetaData.Coordinates;
        }
    }
}
