/*
 * Runs the Meshnet tab of the shell. It keeps exactly one child screen active: the old Meshnet
 * screen, the redesigned main screen, or one of two update-required screens. The choice depends on
 * whether the availability checker reports Meshnet as deprecated and on the live redesign feature
 * flag. Activation, ShowMeshnetMainWindow, feature-flag changes and some Meshnet state events all
 * lead into ActivateMeshnetMainView or ActivateDeprecatedView. Breadcrumb navigation is used only
 * with the old design, and it waits on a completion source that SetReady completes and that is
 * replaced on deactivation and when moving to the redesign. The tab icon state follows pending
 * invites, and the tab's availability follows the checker.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using RalsaFen.Controls.Controls;
using RalsaFen.Controls.Controls.Icons;
using RalsaFen.Controls.Controls.Navigation;
using RalsaFen.Controls.History;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Meshnet.App.Messages.Meshnet;
using BrareVan.LorbeRel.Meshnet.App.UIServices.Meshnet.LinkedDevices;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Messages;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.MeshnetShared;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.OldMeshnet;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.OldMeshnet.InviteModals.AcceptInviteModal;
using BrareVan.LorbeRel.Meshnet.Contracts.Interfaces;
using BrareVan.LorbeRel.Meshnet.Contracts.Messages;
using BrareVan.LorbeRel.Meshnet.Contracts.Models;
using BrareVan.LorbeRel.Meshnet.Contracts.Settings;
using BrareVan.LorbeRel.Shell.Abstractions.Main;
using IconState = BrareVan.LorbeRel.Shell.Abstractions.Main.IconState;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;
using BrareVan.UI.Localization.Extensions;
using LorbeRel.Application.Extensions;
using LorbeRel.Resources;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Shared;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;
using AuroraIconTypes = BrareVan.UI.Aurora.Controls.Controls.Icons.IconTypes;
using IDialogService = LorbeRel.Application.UIServices.Navigation.Dialog.IDialogService;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet;

/// <summary>
/// Gets four UI events and invitation updates through its handler interfaces;
/// ShouldMeshnetBeShownChanged is subscribed by hand in the constructor instead.
/// </summary>
internal class MeshnetMainWindowConductorViewModel
    : Conductor<Screen>.Collection.OneActive,
        IUiEventHandler<MeshnetStateEvent>,
        IUiEventHandler<ShowMeshnetMainWindow>,
        IUiEventHandler<NavigateToMeshnetBreadcrumb>,
        IUiEventHandler<ShowMeshnetLinkDeviceWindow>,
        IEventHandler<MeshnetUpdateInvitations>,
        IBreadcrumbHost,
        IIconState,
        ITooltip,
        IAvailabilityState,
        IAvailabilityChangeAware,
        ITabClickAware
{
    private readonly IEventFacade _eventFacade;
    private readonly IMeshnetAvailabilityChecker _meshnetAvailabilityChecker;
    private readonly MeshnetDeprecatedComponentViewModel _meshnetDeprecatedViewModel;
    private readonly MeshnetUpdateRequiredViewModel _meshnetUpdateRequiredViewModel;
    private readonly IDialogService _dialogService;
    private readonly OldMeshnetViewModel _oldMeshnetViewModel;
    private readonly MeshnetMainViewModel _meshnetMainViewModel;
    private readonly IOptionsMonitor<MeshnetFeatureConfig> _meshnetFeatureConfig;
    private readonly ILinkedDevicesService _linkedDevicesService;
    private readonly IDispatcher _dispatcher;
    private readonly ILogger<MeshnetMainWindowConductorViewModel> _logger;
    /// <summary>
    /// Feature-config change subscription, held only while active: created in OnActivateAsync if
    /// absent, then disposed and cleared in OnDeactivateAsync, so repeated activations never stack
    /// handlers.
    /// </summary>
    private IDisposable? _featureConfigSubscription;
    /// <summary>
    /// Which design ActivateMeshnetMainView last showed, so config-change callbacks can skip work
    /// when the flag already matches the screen on display.
    /// </summary>
    private bool _isRedesignShown;

    public event EventHandler<IBreadcrumb>? NavigationRequested;

    /// <summary>
    /// Root crumb of the shown screen: the old Meshnet screen or the deprecated screen. Being
    /// required, it must be set when the object is created, and change notification fires only when
    /// the value actually differs.
    /// </summary>
    public required IBreadcrumb ActiveCrumb
    {
        get;
        set
        {
            if (Equals(field, value))
            {
                return;
            }

            field = value;
            NotifyOfPropertyChange(nameof(ActiveCrumb));
        }
    }

    /// <summary>
    /// Whether the tab should be offered; starts true and is refreshed from ShouldMeshnetBeShown on
    /// availability changes.
    /// </summary>
    public bool IsAvailable
    {
        get;
        private set
        {
            if (field == value)
            {
                return;
            }

            field = value;
            NotifyOfPropertyChange(nameof(IsAvailable));
        }
    } = true;

    /// <summary>
    /// True while the old design or its deprecated screen is shown, false for the redesign and its
    /// update-required screen; breadcrumb-driven handlers return early when it is false.
    /// </summary>
    public bool UsesBreadcrumbNavigation
    {
        get;
        private set
        {
            if (field == value)
            {
                return;
            }

            field = value;
            NotifyOfPropertyChange(nameof(UsesBreadcrumbNavigation));
        }
    } = true;

    public IHistoryManager? HistoryManager
    {
        get;
        set
        {
            if (Equals(field, value))
            {
                return;
            }

            field = value;
            NotifyOfPropertyChange(nameof(HistoryManager));
        }
    }

    public string TooltipText => TranslationKeys.MeshnetScreenTitleMeshnetMain.GetEnumValue();

    /// <summary>
    /// Gate that breadcrumb navigation awaits until SetReady completes it. It is swapped for a
    /// fresh, uncompleted source on deactivation and on first moving to the redesign, so later
    /// waits block until breadcrumbs report ready again.
    /// </summary>
    private ExtendedTaskCompletionSource _breadcrumbsIsReady = new();

    /// <summary>
    /// One shared icon object whose State and Type are changed in place by the event handlers
    /// rather than replaced.
    /// </summary>
    public IconState.Icon Icon { get; } =
        new()
        {
            State = State.Inactive,
            Type = IconTypes.SystemDevices24,
            Active = AuroraIconTypes.NavigationMeshnetFilledMd,
            Inactive = AuroraIconTypes.NavigationMeshnetMd
        };

    public MeshnetMainWindowConductorViewModel(
        IMeshnetAvailabilityChecker meshnetAvailabilityChecker,
        IEventFacade eventFacade,
        OldMeshnetViewModel oldMeshnetViewModel,
        MeshnetMainViewModel meshnetMainViewModel,
        IOptionsMonitor<MeshnetFeatureConfig> meshnetFeatureConfig,
        IHistoryManager historyManager,
        IDialogService dialogService,
        MeshnetDeprecatedComponentViewModel meshnetDeprecatedViewModel,
        MeshnetUpdateRequiredViewModel meshnetUpdateRequiredViewModel,
        ILinkedDevicesService linkedDevicesService,
        IDispatcher dispatcher,
        ILogger<MeshnetMainWindowConductorViewModel> logger)
    {
        HistoryManager = historyManager;
        _dialogService = dialogService;
        _meshnetAvailabilityChecker = meshnetAvailabilityChecker;
        _eventFacade = eventFacade;
        _oldMeshnetViewModel = oldMeshnetViewModel;
        _meshnetMainViewModel = meshnetMainViewModel;
        _meshnetFeatureConfig = meshnetFeatureConfig;
        _meshnetDeprecatedViewModel = meshnetDeprecatedViewModel;
        _meshnetUpdateRequiredViewModel = meshnetUpdateRequiredViewModel;
        _linkedDevicesService = linkedDevicesService;
        _dispatcher = dispatcher;
        _logger = logger;

        this.EnableActiveItemSynchronization<Screen>();

        // Availability-change notifications go straight to RefreshAvailability, run on the shell
        // synchronization context.
        _eventFacade.Subscribe<ShouldMeshnetBeShownChanged>(Handle, ShellSynchronizationContext.Current);
    }

    /// <summary>
    /// On Off, the old design's accept-invite and accept-error popups are closed first. If the
    /// active crumb is a child of the old Meshnet screen, every popup is also closed on Off, and
    /// the main view is reactivated, which clears history and navigates back to the root crumb.
    /// </summary>
    public async Task Handle(MeshnetStateEvent message, CancellationToken token)
    {
        UpdateDisplayIcon(message.State == MeshnetState.On);

        if (message.State == MeshnetState.Off)
        {
            await _dialogService.ClosePopups(
                typeof(OldMeshnetAcceptInviteModalViewModel),
                typeof(OldMeshnetAcceptPopupErrorModalViewModel));
        }

        if (ActiveCrumb?.ParentCrumb is OldMeshnetViewModel)
        {
            // When old Meshnet is shown and active crumb is not top level crumb
            // close any opened in-app inner popups before switching Meshnet state
            if (message.State == MeshnetState.Off)
            {
                await _dialogService.CloseAllPopups();
            }

            await ActivateMeshnetMainView();
        }
    }

    /// <summary>
    /// Does nothing while the redesign or update-required screen is shown; otherwise it waits for
    /// breadcrumbs to be ready, then navigates to the old design's linked-devices crumb.
    /// </summary>
    public async Task Handle(ShowMeshnetLinkDeviceWindow notification, CancellationToken ct)
    {
        if (!UsesBreadcrumbNavigation)
        {
            return;
        }

        await _breadcrumbsIsReady.Task;
        NavigationRequested?.Invoke(this, _oldMeshnetViewModel.MeshnetActiveMainScreenViewModel.MeshnetLinkedDevicesMain);
    }

    public async Task Handle(ShowMeshnetMainWindow message, CancellationToken cancellationToken)
    {
        await OnOnShowMainView(cancellationToken);
    }

    /// <summary>
    /// History is cleared before navigating, so back navigation starts from the requested crumb; a
    /// null breadcrumb only clears history.
    /// </summary>
    public async Task Handle(NavigateToMeshnetBreadcrumb notification, CancellationToken cancellationToken)
    {
        if (!UsesBreadcrumbNavigation)
        {
            return;
        }

        await _breadcrumbsIsReady.Task;
        HistoryManager?.Clear();

        if (notification.Breadcrumb != null)
        {
            NavigationRequested?.Invoke(this, notification.Breadcrumb);
        }
    }

    public Task Handle(ShouldMeshnetBeShownChanged notification, CancellationToken cancellationToken)
    {
        return RefreshAvailability();
    }

    /// <summary>
    /// Same choice as OnActivateAsync, but the deprecated case is reported as an AlertBox analytics
    /// item rather than a Screen item, and no feature-config subscription is made.
    /// </summary>
    public async Task OnOnShowMainView(CancellationToken ct)
    {
        if (await _meshnetAvailabilityChecker.IsMeshnetDeprecated())
        {
            await _eventFacade.Publish(
                new AnalyticsEvent(UIAnalyticItemType.AlertBox, "meshnet_needs_update", "meshnet_screen"),
                ct);

            await ActivateDeprecatedView();
        }
        else
        {
            await _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.Screen, "meshnet_screen"), ct);

            await ActivateMeshnetMainView();
        }
    }

    public Task OnAvailabilityChange(CancellationToken ct)
    {
        return RefreshAvailability();
    }

    /// <summary>
    /// Called once breadcrumbs have loaded; because TrySetResult is used, repeated calls on the
    /// same source have no further effect.
    /// </summary>
    public void SetReady()
    {
        _breadcrumbsIsReady.TrySetResult();
    }

    /// <summary>
    /// Example: two received invites give Success, zero invites give Inactive.
    /// </summary>
    public Task Handle(MeshnetUpdateInvitations notification, CancellationToken ct)
    {
        Icon.State = _linkedDevicesService.ReceivedInvites.Length > 0
            ? State.Success
            : State.Inactive;

        return Task.CompletedTask;
    }

    public Task OnTabClicked(CancellationToken ct)
    {
        return _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.Tab, "meshnet_screen"), ct);
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // Subscribes only if no subscription is held, so reactivation without a deactivation in
        // between keeps a single handler.
        _featureConfigSubscription ??= _meshnetFeatureConfig.OnChange(OnFeatureConfigChanged);

        if (await _meshnetAvailabilityChecker.IsMeshnetDeprecated())
        {
            await _eventFacade.Publish(
                new AnalyticsEvent(UIAnalyticItemType.Screen, "meshnet_needs_update", "meshnet_screen"),
                cancellationToken);

            await ActivateDeprecatedView();
        }
        else
        {
            await _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.Screen, "meshnet_screen"), cancellationToken);

            await ActivateMeshnetMainView();
        }
    }

    protected override async Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
    {
        // Clearing the field lets the next OnActivateAsync subscribe again.
        _featureConfigSubscription?.Dispose();
        _featureConfigSubscription = null;

        _oldMeshnetViewModel.ResetShowMeshnetAcceptInvite();

        // Renewable components should be deactivated so after reopening meshnet app their state is up to date
        await _meshnetDeprecatedViewModel.DeactivateAsync(true);
        await _meshnetUpdateRequiredViewModel.DeactivateAsync(true);

        // The two main screens are deactivated without closing, so they can be reactivated when
        // the tab opens again.
        await _oldMeshnetViewModel.DeactivateAsync(close: false);
        await _meshnetMainViewModel.DeactivateAsync(close: false);

        await base.OnDeactivateAsync(close, cancellationToken);

        // Replaced after base deactivation, so navigation after reopening waits for SetReady
        // again.
        _breadcrumbsIsReady = new();
    }

    /// <summary>
    /// Queues the switch on the dispatcher only when the new flag differs from the shown design;
    /// the queued task is not awaited here.
    /// </summary>
    private void OnFeatureConfigChanged(MeshnetFeatureConfig featureConfig)
    {
        if (featureConfig.IsMeshnetRedesignEnabled == _isRedesignShown)
        {
            return;
        }

        _dispatcher.InvokeAsync(SwitchMeshnetDesign).SafeIgnore(_logger);
    }

    private async Task SwitchMeshnetDesign()
    {
        // Checked again on the dispatcher because state may have changed after the callback: it
        // stops when the conductor is inactive, when the deprecated screen is shown, or when the
        // current flag already matches the shown design.
        if (!IsActive
            || ActiveItem == _meshnetDeprecatedViewModel
            || _meshnetFeatureConfig.CurrentValue.IsMeshnetRedesignEnabled == _isRedesignShown)
        {
            return;
        }

        _logger.LogInformation(
            "Meshnet redesign feature config changed to {IsMeshnetRedesignEnabled}. Switching the Meshnet screen",
            _meshnetFeatureConfig.CurrentValue.IsMeshnetRedesignEnabled);

        await ActivateMeshnetMainView();
    }

    private async Task ActivateDeprecatedView()
    {
        // Redesign on: the update-required screen with no breadcrumbs. Redesign off: the
        // deprecated screen becomes both the active crumb and the active item.
        if (_meshnetFeatureConfig.CurrentValue.IsMeshnetRedesignEnabled)
        {
            UsesBreadcrumbNavigation = false;

            await ActivateItemAsync(_meshnetUpdateRequiredViewModel);
        }
        else
        {
            UsesBreadcrumbNavigation = true;
            ActiveCrumb = _meshnetDeprecatedViewModel;

            await ActivateItemAsync(_meshnetDeprecatedViewModel);
        }
    }

    /// <summary>
    /// Returns a completed task so one method can serve both the event handler and the availability
    /// callback.
    /// </summary>
    private Task RefreshAvailability()
    {
        IsAvailable = _meshnetAvailabilityChecker.ShouldMeshnetBeShown();

        return Task.CompletedTask;
    }

    private async Task ActivateMeshnetMainView()
    {
        // Reset HistoryManager's history in case group/device crumbs were shown before DODs/redesign
        HistoryManager?.Clear();

        // Stored before activation so OnFeatureConfigChanged and SwitchMeshnetDesign compare
        // against the design now being shown.
        _isRedesignShown = _meshnetFeatureConfig.CurrentValue.IsMeshnetRedesignEnabled;
        if (_isRedesignShown)
        {
            if (UsesBreadcrumbNavigation)
            {
                // Wasn't showing the redesign yet, reset to wait for crumbs to appear
                _breadcrumbsIsReady = new();
            }

            UsesBreadcrumbNavigation = false;
            await ActivateItemAsync(_meshnetMainViewModel);
        }
        else
        {
            UsesBreadcrumbNavigation = true;
            // Old design: breadcrumbs on and the old screen set as root crumb before it is
            // activated.
            ActiveCrumb = _oldMeshnetViewModel;

            await ActivateItemAsync(_oldMeshnetViewModel);

            // This could be called while the item is deactivating
            // Old Meshnet doesn't send breadcrumb updates if it gets disabled, but could have navigated away from root already
            if (!IsActive)
            {
                return;
            }

            // Wait for breadcrumb history to load if needed (on first activation)
            await _breadcrumbsIsReady.Task;
            // After the gate opens, navigates back to the old screen's root even if a child crumb
            // was open.
            NavigationRequested?.Invoke(this, _oldMeshnetViewModel);
        }
    }

    private void UpdateDisplayIcon(bool meshnetEnabled)
    {
        Icon.Type = meshnetEnabled
            ? IconTypes.SystemDevices24
            : IconTypes.SystemDevices24;
    }
}
