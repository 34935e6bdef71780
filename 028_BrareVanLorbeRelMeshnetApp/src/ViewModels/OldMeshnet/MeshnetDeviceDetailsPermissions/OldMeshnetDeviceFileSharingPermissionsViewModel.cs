/*
 * View model for the file-sharing permissions of one meshnet device, with two toggles: allowing
 * the peer to send files and always accepting its files. Both commands are built in
 * OnInitializeAsync, and each one's can-execute check reads the other's IsRunning, so at most one
 * toggle runs at a time. Always-accept is also enabled only while the peer may send files. A
 * toggle publishes an analytics event, logs a user-journey event, then sets the permission through
 * the devices service. Availability comes from the checker on each activation and from
 * FileSharingEnabledChanged events in between.
 */
namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.OldMeshnet.MeshnetDeviceDetailsPermissions;

using CommunityToolkit.Mvvm.Input;
using System.Threading;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.MelranexDrop.Entities.Sessions;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Meshnet.App.Messages.Meshnet;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing.Events;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Extensions;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Utilities;
using BrareVan.LorbeRel.Meshnet.Contracts.Interfaces;
using BrareVan.UI.Commands;
using global::LorbeRel.Core.Enums;
using global::LorbeRel.Core.Models.Notifications;
using System.Threading.Tasks;

internal class OldMeshnetDeviceFileSharingPermissionsViewModel
    : OldMeshnetDevicePermissionsViewModelBase,
      IEventHandler<FileSharingEnabledChanged>
{
    private readonly IMeshnetServiceDevices _meshnetServiceDevices;
    private readonly IEventFacade _eventFacade;
    private readonly IMeshnetDocumentationUrlsHandler _documentationUrlsHandler;
    private readonly IMeshnetAvailabilityChecker _meshnetAvailabilityChecker;
    private readonly ICommandFactory _commandFactory;
    private readonly ILogger<OldMeshnetDeviceFileSharingPermissionsViewModel> _logger;

    public OldMeshnetDeviceFileSharingPermissionsViewModel(
        IMeshnetServiceDevices meshnetServiceDevices,
        IEventFacade eventFacade,
        IMeshnetDocumentationUrlsHandler documentationUrlsHandler,
        IMeshnetAvailabilityChecker meshnetAvailabilityChecker,
        ICommandFactory commandFactory,
        ILogger<OldMeshnetDeviceFileSharingPermissionsViewModel> logger)
    {
        _meshnetServiceDevices = meshnetServiceDevices;
        _eventFacade = eventFacade;
        _documentationUrlsHandler = documentationUrlsHandler;
        _meshnetAvailabilityChecker = meshnetAvailabilityChecker;
        _commandFactory = commandFactory;
        _logger = logger;
    }

    /// <summary>
    /// Settable with change notification because the command is created in OnInitializeAsync, not
    /// the constructor, so it is null until then and bindings must see it arrive.
    /// </summary>
    public IAsyncRelayCommand ToggleFileSharingPermissionCommand
    {
        get => field;
        private set
        {
            if (Equals(field, value))
                return;
            field = value;
            NotifyOfPropertyChange();
        }
    }

    public IAsyncRelayCommand ToggleAlwaysAcceptFilesPermissionCommand
    {
        get => field;
        private set
        {
            if (Equals(field, value))
                return;
            field = value;
            NotifyOfPropertyChange();
        }
    }

    protected override Task OnInitializeAsync(CancellationToken cancellationToken)
    {
        // The other command is still null when this predicate is created, so the check uses ?. and
        // compares with != true. For example, null?.IsRunning gives null, and null != true is
        // true, so this command starts enabled.
        ToggleFileSharingPermissionCommand = _commandFactory
            .Create("ToggleFileSharingPermissionCommand", ChangeFileSharingPermission, () => ToggleAlwaysAcceptFilesPermissionCommand?.IsRunning != true)
            .Observe(this, x => x.ToggleAlwaysAcceptFilesPermissionCommand.IsRunning);

        // Requires AllowPeerSendFiles, so always-accept cannot be changed while the peer is barred
        // from sending files; each Observe names a property this predicate reads.
        ToggleAlwaysAcceptFilesPermissionCommand = _commandFactory
            .Create("ToggleAlwaysAcceptFilesPermissionCommand", ChangeAlwaysAcceptFilesPermission, () => Device.AllowPeerSendFiles && ToggleFileSharingPermissionCommand?.IsRunning != true)
            .Observe(this, x => x.Device.AllowPeerSendFiles)
            .Observe(this, x => x.ToggleFileSharingPermissionCommand.IsRunning);

        return Task.CompletedTask;
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        await base.OnActivateAsync(cancellationToken);

        // Runs after base activation and overwrites any value an earlier FileSharingEnabledChanged
        // event set with the checker's current answer.
        IsAvailable = _meshnetAvailabilityChecker.IsFileSharingAvailable();
    }

    public Task Handle(FileSharingEnabledChanged notification, CancellationToken ct)
    {
        IsAvailable = notification.IsEnabled;
        return Task.CompletedTask;
    }

    private async Task ChangeFileSharingPermission(CancellationToken ct)
    {
        // The new value is the inverse of the model's current flag; Device itself is not changed
        // by this method.
        var allowSendFiles = !Device.AllowPeerSendFiles;

        await _eventFacade.Publish(
            new AnalyticsEvent(
                UIAnalyticItemType.Toggle,
                "receive_files",
                "meshnet_permissions_screen",
                allowSendFiles ? "on" : "off"),
            ct);

        _logger.LogUserJourneyEvent(allowSendFiles ? "AllowReceiveFilesToggledOn" : "AllowReceiveFilesToggledOff");

        // Revoking receiving while always-accept is on clears both permissions concurrently.
        // Example: AllowPeerSendFiles true and AlwaysAcceptFiles true give allowSendFiles false,
        // so both calls get false. Every other case sets only the receive permission.
        if (!allowSendFiles && Device.AlwaysAcceptFiles)
        {
            await Task.WhenAll(
                _meshnetServiceDevices.PermissionReceivingFiles(Device.Device, false),
                _meshnetServiceDevices.PermissionAlwaysAcceptFiles(Device.Device, false));
        }
        else
        {
            await _meshnetServiceDevices.PermissionReceivingFiles(Device.Device, allowSendFiles);
        }

        // Revoking receiving also cancels incoming transfers from this device's IP.
        if (!allowSendFiles)
        {
            // Awaited after the permission calls, so if one of them throws, no cancellation is
            // published.
            await _eventFacade.Publish(
                new CancelAllTransfersEvent(direction: InOut.In, Device.Device.DeviceIp),
                ct);
        }
    }

    private async Task ChangeAlwaysAcceptFilesPermission(CancellationToken ct)
    {
        // Reachable only while AllowPeerSendFiles is true, because of this command's can-execute
        // predicate.
        var alwaysAcceptFiles = !Device.AlwaysAcceptFiles;

        await _eventFacade.Publish(
            new AnalyticsEvent(
                UIAnalyticItemType.Toggle,
                "auto_accept_files",
                "meshnet_permissions_screen",
                alwaysAcceptFiles ? "on" : "off"),
            ct);

        _logger.LogUserJourneyEvent(alwaysAcceptFiles ? "AlwaysAcceptFilesToggledOn" : "AlwaysAcceptFilesToggledOff");

        await _meshnetServiceDevices.PermissionAlwaysAcceptFiles(Device.Device, alwaysAcceptFiles);
    }

    /// <summary>
    /// Logs, publishes the link analytics event, then opens the documentation page, awaiting each
    /// step in turn.
    /// </summary>
    public async Task OpenFileSharingPermissionPage()
    {
        _logger.LogUserJourneyEvent("MeshnetDeviceFileSharingLearnMoreHyperlinkClicked");
        await _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.LinkButton, "learn_more", "meshnet_permissions_screen", "file_sharing"));
        await _documentationUrlsHandler.OpenMeshnetFileSharingPermissionPage();
    }
}
