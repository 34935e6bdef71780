/*
 * Backs the traffic-routing and local-network-access permission toggles for one meshnet device,
 * using the Device supplied by the base class. Two async commands are built in OnInitializeAsync,
 * so both are null before initialization, and neither can run while the other runs. The
 * local-network-access command also needs the feature flag, which OnActivateAsync reads from
 * configuration on each activation, and needs traffic routing already allowed for the device. Each
 * toggle inverts the device's current permission through the meshnet device service and then
 * publishes a notification with the new value.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Extensions;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Utilities;
using BrareVan.LorbeRel.Meshnet.Contracts.Interfaces;
using BrareVan.UI.Commands;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Settings;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.OldMeshnet.MeshnetDeviceDetailsPermissions;

internal class OldMeshnetDeviceTrafficRoutingPermissionsViewModel : OldMeshnetDevicePermissionsViewModelBase
{
    private readonly IEventFacade _eventFacade;
    private readonly IMeshnetServiceDevices _meshnetServiceDevices;
    private readonly IOptionsMonitor<SharedFeatureConfig> _sharedFeatureConfig;
    private readonly IMeshnetDocumentationUrlsHandler _documentationUrlsHandler;
    private readonly ICommandFactory _commandFactory;
    private readonly ILogger<OldMeshnetDeviceTrafficRoutingPermissionsViewModel> _logger;

    /// <summary>
    /// Mirrors the MeshnetLocalNetworkAccess feature flag; the local-network-access command's
    /// can-execute observes it.
    /// </summary>
    private bool _isLocalNetworkAccessEnabled;
    private IAsyncRelayCommand? _toggleTrafficRoutingPermissionCommand;
    private IAsyncRelayCommand? _toggleLocalNetworkAccessPermissionCommand;

    public OldMeshnetDeviceTrafficRoutingPermissionsViewModel(
        IEventFacade eventFacade,
        IMeshnetServiceDevices meshnetServiceDevices,
        IOptionsMonitor<SharedFeatureConfig> sharedFeatureConfig,
        IMeshnetDocumentationUrlsHandler documentationUrlsHandler,
        ICommandFactory commandFactory,
        ILogger<OldMeshnetDeviceTrafficRoutingPermissionsViewModel> logger)
    {
        _eventFacade = eventFacade;
        _meshnetServiceDevices = meshnetServiceDevices;
        _sharedFeatureConfig = sharedFeatureConfig;
        _documentationUrlsHandler = documentationUrlsHandler;
        _commandFactory = commandFactory;
        _logger = logger;
    }

    public bool IsLocalNetworkAccessEnabled
    {
        get
        {
            return _isLocalNetworkAccessEnabled;
        }
        set
        {
            if (_isLocalNetworkAccessEnabled == value)
            {
                return;
            }

            _isLocalNetworkAccessEnabled = value;
            NotifyOfPropertyChange();
        }
    }

    public IAsyncRelayCommand ToggleTrafficRoutingPermissionCommand
    {
        get
        {
            return _toggleTrafficRoutingPermissionCommand;
        }
        private set
        {
            if (Equals(_toggleTrafficRoutingPermissionCommand, value))
            {
                return;
            }

            _toggleTrafficRoutingPermissionCommand = value;
            NotifyOfPropertyChange();
        }
    }

    public IAsyncRelayCommand ToggleLocalNetworkAccessPermissionCommand
    {
        get
        {
            return _toggleLocalNetworkAccessPermissionCommand;
        }
        private set
        {
            if (Equals(_toggleLocalNetworkAccessPermissionCommand, value))
            {
                return;
            }

            _toggleLocalNetworkAccessPermissionCommand = value;
            NotifyOfPropertyChange();
        }
    }

    protected override Task OnInitializeAsync(CancellationToken cancellationToken)
    {
        // The other command does not exist yet here: !null gives null and ?? true turns it into
        // true. So routing can run until the local-network-access command exists, and afterwards
        // whenever that command is idle. Observe re-checks this when that command's IsRunning
        // changes.
        ToggleTrafficRoutingPermissionCommand = _commandFactory
            .Create(nameof(ToggleTrafficRoutingPermissionCommand), ToggleTrafficRoutingPermission, () => !ToggleLocalNetworkAccessPermissionCommand?.IsRunning ?? true)
            .Observe(this, x => x.ToggleLocalNetworkAccessPermissionCommand.IsRunning);

        // Enabled only when the flag is on, the device already allows traffic routing and the
        // routing command is idle; a device with routing off keeps this disabled even with the
        // flag on. Each observed property triggers a re-check.
        ToggleLocalNetworkAccessPermissionCommand = _commandFactory
            .Create(nameof(ToggleLocalNetworkAccessPermissionCommand), ToggleLocalNetworkAccessPermission, () => IsLocalNetworkAccessEnabled &&
                Device.AllowPeerTrafficRouting && !ToggleTrafficRoutingPermissionCommand.IsRunning)
            .Observe(this, x => x.IsLocalNetworkAccessEnabled)
            .Observe(this, x => x.Device.AllowPeerTrafficRouting)
            .Observe(this, x => x.ToggleTrafficRoutingPermissionCommand.IsRunning);

        return Task.CompletedTask;
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        await base.OnActivateAsync(cancellationToken);

        // Read from CurrentValue on each activation, so a configuration change shows the next time
        // this view model is activated.
        IsLocalNetworkAccessEnabled = _sharedFeatureConfig.CurrentValue.MeshnetLocalNetworkAccess;
    }

    private async Task ToggleTrafficRoutingPermission(CancellationToken ct)
    {
        var allowTrafficRouting = !Device.AllowPeerTrafficRouting;
        _logger.LogUserJourneyEvent(allowTrafficRouting ? "AllowPeerTrafficRoutingToggledOn" : "AllowPeerTrafficRoutingToggledOff");

        // Turning routing off while LAN access is on revokes both concurrently, keeping the rule
        // in the LAN command that LAN access needs routing allowed; routing on and LAN on end as
        // both false. Turning routing on, or off with LAN already off, changes only routing.
        if (!allowTrafficRouting && Device.AllowPeerLocalNetworkAccess)
        {
            await Task.WhenAll(_meshnetServiceDevices.PermissionTrafficRouting(Device.Device, false),
                _meshnetServiceDevices.PermissionLocalNetworkAccess(Device.Device, false));
        }
        else
        {
            await _meshnetServiceDevices.PermissionTrafficRouting(Device.Device, allowTrafficRouting);
        }

        // The cancellation token reaches only this publish; the permission calls above are not
        // given it.
        await _eventFacade.Publish(new Models.Notifications.ManagingDevices.MeshnetTrafficRoutingSwitched(Device.IsLocal, allowTrafficRouting), ct);
    }

    private async Task ToggleLocalNetworkAccessPermission(CancellationToken ct)
    {
        // The command's can-execute only lets this run while routing is allowed and the routing
        // command is idle.
        var allowNetworkAccess = !Device.AllowPeerLocalNetworkAccess;
        _logger.LogUserJourneyEvent(allowNetworkAccess ? "AllowPeerLanAccessToggledOn" : "AllowPeerLanAccessToggledOff");

        await _meshnetServiceDevices.PermissionLocalNetworkAccess(Device.Device, allowNetworkAccess);

        await _eventFacade.Publish(new Models.Notifications.ManagingDevices.MeshnetLocalNetworkAccessSwitched(Device.IsLocal, allowNetworkAccess), ct);
    }

    /// <summary>
    /// Each step is awaited in turn, so the documentation page opens only after the analytics event
    /// is published.
    /// </summary>
    public async Task OpenTrafficRoutingPermissionPage()
    {
        _logger.LogUserJourneyEvent("MeshnetDeviceTrafficRoutingLearnMoreHyperlinkClicked");
        await _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.Link, "learn_more", "meshnet_permissions_screen", "traffic_routing"));
        await _documentationUrlsHandler.OpenMeshnetTrafficRoutingPermissionPage();
    }
}
