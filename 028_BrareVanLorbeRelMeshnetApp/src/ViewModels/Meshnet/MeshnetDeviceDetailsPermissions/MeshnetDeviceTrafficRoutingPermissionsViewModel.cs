/*
 * Drives the traffic-routing and local-network-access switches of a meshnet device's permissions
 * view. Both commands are created in OnInitializeAsync, and each is disabled while the other runs.
 * The local-network switch additionally requires the shared feature config flag, read on each
 * activation, and the device's traffic-routing permission. Each toggle inverts the matching Device
 * flag, logs a user-journey event, calls the device service and then publishes a switched event
 * carrying whether the device is local. Turning routing off while LAN access is on clears both
 * permissions together.
 */
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Meshnet.App.Models.Notifications.ManagingDevices;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Extensions;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Utilities;
using BrareVan.LorbeRel.Meshnet.Contracts.Interfaces;
using BrareVan.UI.Commands;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Models.Notifications;
using AnalyticsEvent = LorbeRel.Core.Models.Notifications.AnalyticsEvent;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.MeshnetDeviceDetailsPermissions;

internal class MeshnetDeviceTrafficRoutingPermissionsViewModel : MeshnetDevicePermissionsViewModelBase
{
    private readonly IEventFacade _eventFacade;
    private readonly IMeshnetServiceDevices _meshnetServiceDevices;
    private readonly ISharedFeatureConfig _sharedFeatureConfig;
    private readonly IMeshnetDocumentationUrlsHandler _documentationUrlsHandler;
    private readonly ICommandFactory _commandFactory;
    private readonly ILogger<MeshnetDeviceTrafficRoutingPermissionsViewModel> _logger;
    private bool _isLocalNetworkAccessEnabled;
    private IAsyncRelayCommand _toggleTrafficRoutingPermissionCommand;
    private IAsyncRelayCommand _toggleLocalNetworkAccessPermissionCommand;

    /// <summary>
    /// This mirrors the shared feature config value loaded in OnActivateAsync. While it is false,
    /// the local-network-access command stays disabled.
    /// </summary>
    public bool IsLocalNetworkAccessEnabled
    {
        get => _isLocalNetworkAccessEnabled;
        set
        {
            if (_isLocalNetworkAccessEnabled == value)
            {
                return;
            }

            _isLocalNetworkAccessEnabled = value;
            NotifyOfPropertyChange(nameof(IsLocalNetworkAccessEnabled));
        }
    }

    public IAsyncRelayCommand ToggleTrafficRoutingPermissionCommand
    {
        get => _toggleTrafficRoutingPermissionCommand;
        private set
        {
            if (Equals(_toggleTrafficRoutingPermissionCommand, value))
            {
                return;
            }

            _toggleTrafficRoutingPermissionCommand = value;
            NotifyOfPropertyChange(nameof(ToggleTrafficRoutingPermissionCommand));
        }
    }

    public IAsyncRelayCommand ToggleLocalNetworkAccessPermissionCommand
    {
        get => _toggleLocalNetworkAccessPermissionCommand;
        private set
        {
            if (Equals(_toggleLocalNetworkAccessPermissionCommand, value))
            {
                return;
            }

            _toggleLocalNetworkAccessPermissionCommand = value;
            NotifyOfPropertyChange(nameof(ToggleLocalNetworkAccessPermissionCommand));
        }
    }

    public MeshnetDeviceTrafficRoutingPermissionsViewModel(
        IEventFacade eventFacade,
        IMeshnetServiceDevices meshnetServiceDevices,
        ISharedFeatureConfig sharedFeatureConfig,
        IMeshnetDocumentationUrlsHandler documentationUrlsHandler,
        ICommandFactory commandFactory,
        ILogger<MeshnetDeviceTrafficRoutingPermissionsViewModel> logger)
    {
        _eventFacade = eventFacade;
        _meshnetServiceDevices = meshnetServiceDevices;
        _sharedFeatureConfig = sharedFeatureConfig;
        _documentationUrlsHandler = documentationUrlsHandler;
        _commandFactory = commandFactory;
        _logger = logger;
    }

    protected override Task OnInitializeAsync(CancellationToken cancellationToken)
    {
        // The local-network command is still null when this runs, so the predicate uses ?. and
        // treats a missing command as not running.
        ToggleTrafficRoutingPermissionCommand = _commandFactory.Create(
            nameof(ToggleTrafficRoutingPermissionCommand),
            ToggleTrafficRoutingPermission,
            () => ToggleLocalNetworkAccessPermissionCommand?.IsRunning != true)
            .Observe(this, x => x.ToggleLocalNetworkAccessPermissionCommand.IsRunning);

        // No null check is needed on the traffic-routing command because it is assigned just
        // above. For example, with the config flag true but AllowPeerTrafficRouting false, the
        // command stays disabled.
        ToggleLocalNetworkAccessPermissionCommand = _commandFactory.Create(
            nameof(ToggleLocalNetworkAccessPermissionCommand),
            ToggleLocalNetworkAccessPermission,
            () => IsLocalNetworkAccessEnabled && Device.AllowPeerTrafficRouting && !ToggleTrafficRoutingPermissionCommand.IsRunning)
            .Observe(this, x => x.IsLocalNetworkAccessEnabled)
            .Observe(this, x => x.Device.AllowPeerTrafficRouting)
            .Observe(this, x => x.ToggleTrafficRoutingPermissionCommand.IsRunning);

        return Task.CompletedTask;
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        await base.OnActivateAsync(cancellationToken);
        // The flag is read after base activation, using the activation's cancellation token, and
        // it is refreshed on every activation.
        IsLocalNetworkAccessEnabled = await _sharedFeatureConfig.IsLocalNetworkAccessEnabled(cancellationToken);
    }

    private async Task ToggleTrafficRoutingPermission(CancellationToken ct)
    {
        // The target is the inverse of the current Device flag, and Device itself is not updated
        // here.
        bool allowTrafficRouting = !Device.AllowPeerTrafficRouting;
        _logger.LogUserJourneyEvent(allowTrafficRouting ? "AllowPeerTrafficRoutingToggledOn" : "AllowPeerTrafficRoutingToggledOff");
        // Disabling routing while LAN access is granted revokes both concurrently, so LAN access
        // is not left granted for a device that may no longer route traffic.
        if (!allowTrafficRouting && Device.AllowPeerLocalNetworkAccess)
        {
            await Task.WhenAll(
                _meshnetServiceDevices.PermissionTrafficRouting(Device.Device, false),
                _meshnetServiceDevices.PermissionLocalNetworkAccess(Device.Device, false));
        }
        else
        {
            await _meshnetServiceDevices.PermissionTrafficRouting(Device.Device, allowTrafficRouting);
        }

        // This is published in both branches and reports only the routing value. A LAN access
        // revoked through the combined branch gets no MeshnetLocalNetworkAccessSwitched event.
        await _eventFacade.PublishAsync(
            new MeshnetTrafficRoutingSwitched(Device.IsLocal, allowTrafficRouting),
            ct);
    }

    private async Task ToggleLocalNetworkAccessPermission(CancellationToken ct)
    {
        bool allowNetworkAccess = !Device.AllowPeerLocalNetworkAccess;
        _logger.LogUserJourneyEvent(allowNetworkAccess ? "AllowPeerLanAccessToggledOn" : "AllowPeerLanAccessToggledOff");
        // The switched event follows only after the service call completes. If that call throws,
        // nothing is published.
        await _meshnetServiceDevices.PermissionLocalNetworkAccess(Device.Device, allowNetworkAccess);
        await _eventFacade.PublishAsync(
            new MeshnetLocalNetworkAccessSwitched(Device.IsLocal, allowNetworkAccess),
            ct);
    }

    public async Task OpenTrafficRoutingPermissionPage()
    {
        _logger.LogUserJourneyEvent("MeshnetDeviceTrafficRoutingLearnMoreHyperlinkClicked");
        // The analytics event uses the default token and cannot be cancelled. The documentation
        // page opens after it is published.
        await _eventFacade.PublishAsync(new AnalyticsEvent(UIAnalyticItemType.ExternalLinkButton, "learn_more", "meshnet_permissions_screen", "traffic_routing"), default);
        await _documentationUrlsHandler.OpenMeshnetTrafficRoutingPermissionPage();
    }
}
