/*
 * Handles the incoming-connection permission switch of a meshnet device and the link to its
 * documentation. Unlike the file-sharing and traffic-routing view models, it creates its command
 * in the constructor and passes no can-execute condition. A toggle inverts
 * Device.AllowIncomingConnections, logs the change and asks the device service to apply it. It
 * then publishes MeshnetIncomingConnectionSwitched, carrying whether the device is local and the
 * new value.
 */
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Meshnet.App.Models.Notifications.ManagingDevices;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Utilities;
using BrareVan.LorbeRel.Meshnet.Contracts.Interfaces;
using BrareVan.UI.Commands;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Models.Notifications;
using AnalyticsEvent = LorbeRel.Core.Models.Notifications.AnalyticsEvent;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.MeshnetDeviceDetailsPermissions;

internal class MeshnetDeviceRemoteAccessPermissionsViewModel : MeshnetDevicePermissionsViewModelBase
{
    public IAsyncRelayCommand ToggleIncomingConnectionPermissionCommand { get; }

    private readonly IEventFacade _eventFacade;
    private readonly IMeshnetServiceDevices _meshnetServiceDevices;
    private readonly IMeshnetDocumentationUrlsHandler _documentationUrlsHandler;
    private readonly ILogger<MeshnetDeviceRemoteAccessPermissionsViewModel> _logger;

    public MeshnetDeviceRemoteAccessPermissionsViewModel(
        IEventFacade eventFacade,
        IMeshnetServiceDevices meshnetServiceDevices,
        IMeshnetDocumentationUrlsHandler documentationUrlsHandler,
        ICommandFactory commandFactory,
        ILogger<MeshnetDeviceRemoteAccessPermissionsViewModel> logger)
    {
        _eventFacade = eventFacade;
        _meshnetServiceDevices = meshnetServiceDevices;
        _documentationUrlsHandler = documentationUrlsHandler;
        _logger = logger;
        ToggleIncomingConnectionPermissionCommand = commandFactory.Create(
            nameof(ToggleIncomingConnectionPermissionCommand),
            ToggleIncomingConnectionPermission);
    }

    private async Task ToggleIncomingConnectionPermission(CancellationToken ct)
    {
        bool allowIncomingConnections = !Device.AllowIncomingConnections;
        _logger.LogUserJourneyEvent(allowIncomingConnections ? "AllowIncomingConnectionsToggledOn" : "AllowIncomingConnectionsToggledOff");
        // The switched event is published only after the service call returns. If that call
        // throws, no event is published.
        await _meshnetServiceDevices.PermissionIncomingConnection(Device.Device, allowIncomingConnections);
        await _eventFacade.PublishAsync(
            new MeshnetIncomingConnectionSwitched(Device.IsLocal, allowIncomingConnections),
            ct);
    }

    public async Task OpenRemoteAccessPermissionPage()
    {
        _logger.LogUserJourneyEvent("MeshnetDeviceRemoteAccessLearnMoreHyperlinkClicked");
        // The analytics event uses the default token and cannot be cancelled. The documentation
        // page opens only after it is published.
        await _eventFacade.PublishAsync(new AnalyticsEvent(UIAnalyticItemType.ExternalLinkButton, "learn_more", "meshnet_permissions_screen", "remote_access"), default);
        await _documentationUrlsHandler.OpenMeshnetRemoteAccessPermissionPage();
    }
}
