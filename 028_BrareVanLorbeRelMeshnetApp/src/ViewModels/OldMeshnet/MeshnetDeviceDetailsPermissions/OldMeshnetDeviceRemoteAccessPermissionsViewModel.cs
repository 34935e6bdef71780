/*
 * View model for the remote-access permission of one meshnet device: a single toggle for incoming
 * connections and a learn-more link. Toggling inverts the model's current flag, logs a
 * user-journey event, sets the permission through the devices service, then publishes
 * MeshnetIncomingConnectionSwitched with whether the device is local and the new value.
 */
namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.OldMeshnet.MeshnetDeviceDetailsPermissions;

using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Meshnet.App.Models.Notifications.ManagingDevices;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Extensions;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Utilities;
using BrareVan.LorbeRel.Meshnet.Contracts.Interfaces;
using BrareVan.UI.Commands;
using global::LorbeRel.Core.Enums;
using global::LorbeRel.Core.Models.Notifications;
using System.Threading;
using System.Threading.Tasks;

internal class OldMeshnetDeviceRemoteAccessPermissionsViewModel : OldMeshnetDevicePermissionsViewModelBase
{
    private readonly IEventFacade _eventFacade;
    private readonly IMeshnetServiceDevices _meshnetServiceDevices;
    private readonly IMeshnetDocumentationUrlsHandler _documentationUrlsHandler;
    private readonly ILogger<OldMeshnetDeviceRemoteAccessPermissionsViewModel> _logger;

    public IAsyncRelayCommand ToggleIncomingConnectionPermissionCommand { get; }

    public OldMeshnetDeviceRemoteAccessPermissionsViewModel(
        IEventFacade eventFacade,
        IMeshnetServiceDevices meshnetServiceDevices,
        IMeshnetDocumentationUrlsHandler documentationUrlsHandler,
        ICommandFactory commandFactory,
        ILogger<OldMeshnetDeviceRemoteAccessPermissionsViewModel> logger)
    {
        _eventFacade = eventFacade;
        _meshnetServiceDevices = meshnetServiceDevices;
        _documentationUrlsHandler = documentationUrlsHandler;
        _logger = logger;

        // Created once in the constructor with no can-execute predicate and never replaced, so a
        // getter-only property is enough, unlike the file-sharing commands.
        ToggleIncomingConnectionPermissionCommand = commandFactory.Create("ToggleIncomingConnectionPermissionCommand", ToggleIncomingConnectionPermission);
    }

    private async Task ToggleIncomingConnectionPermission(CancellationToken ct)
    {
        var allowIncomingConnections = !Device.AllowIncomingConnections;

        _logger.LogUserJourneyEvent(allowIncomingConnections ? "AllowIncomingConnectionsToggledOn" : "AllowIncomingConnectionsToggledOff");

        // The service call is awaited before the publish, so if it throws, no switched event goes
        // out. This toggle publishes no AnalyticsEvent of its own.
        await _meshnetServiceDevices.PermissionIncomingConnection(Device.Device, allowIncomingConnections);
        await _eventFacade.Publish(
            new MeshnetIncomingConnectionSwitched(Device.IsLocal, allowIncomingConnections),
            ct);
    }

    /// <summary>
    /// Logs, publishes the link analytics event, then awaits opening the remote-access
    /// documentation page.
    /// </summary>
    public async Task OpenRemoteAccessPermissionPage()
    {
        _logger.LogUserJourneyEvent("MeshnetDeviceRemoteAccessLearnMoreHyperlinkClicked");
        await _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.LinkButton, "learn_more", "meshnet_permissions_screen", "remote_access"));
        await _documentationUrlsHandler.OpenMeshnetRemoteAccessPermissionPage();
    }
}
