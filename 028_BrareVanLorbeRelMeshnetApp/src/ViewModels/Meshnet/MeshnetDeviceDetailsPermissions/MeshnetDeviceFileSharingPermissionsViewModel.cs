/*
 * Drives the two file-sharing switches of a meshnet device's permissions view: receiving files,
 * and always accepting files. The commands are built in OnInitializeAsync, and each one's
 * can-execute check reads the other's IsRunning, so either switch is disabled while the other
 * runs. The always-accept switch is also disabled unless the device allows receiving files. Each
 * toggle works out the new value as the inverse of the current Device flag, publishes an analytics
 * event, logs a user-journey event and calls the device service. IsAvailable is read from the
 * availability checker on each activation, and later FileSharingEnabledChanged notifications
 * overwrite it.
 */
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.MelranexDrop.Entities.Sessions;
using BrareVan.LorbeRel.Meshnet.App.Messages.Meshnet;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing.Events;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Extensions;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Utilities;
using BrareVan.LorbeRel.Meshnet.Contracts.Interfaces;
using BrareVan.UI.Commands;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Models.Notifications;
using AnalyticsEvent = LorbeRel.Core.Models.Notifications.AnalyticsEvent;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.MeshnetDeviceDetailsPermissions;

internal class MeshnetDeviceFileSharingPermissionsViewModel : MeshnetDevicePermissionsViewModelBase,
    IEventHandler<FileSharingEnabledChanged>
{
    private readonly IMeshnetServiceDevices _meshnetServiceDevices;
    private readonly IEventFacade _eventFacade;
    private readonly IMeshnetDocumentationUrlsHandler _documentationUrlsHandler;
    private readonly IMeshnetAvailabilityChecker _meshnetAvailabilityChecker;
    private readonly ICommandFactory _commandFactory;
    private readonly ILogger<MeshnetDeviceFileSharingPermissionsViewModel> _logger;
    private IAsyncRelayCommand _toggleFileSharingPermissionCommand;
    private IAsyncRelayCommand _toggleAlwaysAcceptFilesPermissionCommand;

    /// <summary>
    /// The setter raises a change notification only when a different command instance is assigned,
    /// so bindings and observers re-read the command once it is created.
    /// </summary>
    public IAsyncRelayCommand ToggleFileSharingPermissionCommand
    {
        get => _toggleFileSharingPermissionCommand;
        private set
        {
            if (Equals(_toggleFileSharingPermissionCommand, value))
            {
                return;
            }

            _toggleFileSharingPermissionCommand = value;
            NotifyOfPropertyChange(nameof(ToggleFileSharingPermissionCommand));
        }
    }

    public IAsyncRelayCommand ToggleAlwaysAcceptFilesPermissionCommand
    {
        get => _toggleAlwaysAcceptFilesPermissionCommand;
        private set
        {
            if (Equals(_toggleAlwaysAcceptFilesPermissionCommand, value))
            {
                return;
            }

            _toggleAlwaysAcceptFilesPermissionCommand = value;
            NotifyOfPropertyChange(nameof(ToggleAlwaysAcceptFilesPermissionCommand));
        }
    }

    public MeshnetDeviceFileSharingPermissionsViewModel(
        IMeshnetServiceDevices meshnetServiceDevices,
        IEventFacade eventFacade,
        IMeshnetDocumentationUrlsHandler documentationUrlsHandler,
        IMeshnetAvailabilityChecker meshnetAvailabilityChecker,
        ICommandFactory commandFactory,
        ILogger<MeshnetDeviceFileSharingPermissionsViewModel> logger)
    {
        _meshnetServiceDevices = meshnetServiceDevices;
        _eventFacade = eventFacade;
        _documentationUrlsHandler = documentationUrlsHandler;
        _meshnetAvailabilityChecker = meshnetAvailabilityChecker;
        _commandFactory = commandFactory;
        _logger = logger;
    }

    protected override Task OnInitializeAsync(CancellationToken cancellationToken)
    {
        // This command is created while the always-accept command is still null, so the predicate
        // uses ?. and treats a missing command as not running.
        ToggleFileSharingPermissionCommand = _commandFactory.Create(
            nameof(ToggleFileSharingPermissionCommand),
            ChangeFileSharingPermission,
            () => ToggleAlwaysAcceptFilesPermissionCommand?.IsRunning != true)
            .Observe(this, x => x.ToggleAlwaysAcceptFilesPermissionCommand.IsRunning);

        // The command is enabled only when AllowPeerSendFiles is true and the receive toggle is
        // idle. For example, with AllowPeerSendFiles false it stays disabled whatever the other
        // command does.
        ToggleAlwaysAcceptFilesPermissionCommand = _commandFactory.Create(
            nameof(ToggleAlwaysAcceptFilesPermissionCommand),
            ChangeAlwaysAcceptFilesPermission,
            () => Device.AllowPeerSendFiles && ToggleFileSharingPermissionCommand?.IsRunning != true)
            .Observe(this, x => x.Device.AllowPeerSendFiles)
            .Observe(this, x => x.ToggleFileSharingPermissionCommand.IsRunning);

        return Task.CompletedTask;
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        await base.OnActivateAsync(cancellationToken);
        // The value is taken only after base activation has finished, and it is refreshed on every
        // activation.
        IsAvailable = _meshnetAvailabilityChecker.IsFileSharingAvailable();
    }

    public Task Handle(FileSharingEnabledChanged notification, CancellationToken ct)
    {
        // The notification overrides the checker's value until the next activation reads the
        // checker again.
        IsAvailable = notification.IsEnabled;
        return Task.CompletedTask;
    }

    private async Task ChangeFileSharingPermission(CancellationToken ct)
    {
        // The target is the inverse of the current flag. Device is not modified here, so the
        // switch reflects the change only when a new Device value is assigned.
        var allowSendFiles = !Device.AllowPeerSendFiles;
        await _eventFacade.PublishAsync(new AnalyticsEvent(UIAnalyticItemType.Button, "receive_files", "meshnet_permissions_screen", allowSendFiles ? "on" : "off"), ct);
        _logger.LogUserJourneyEvent(allowSendFiles ? "AllowReceiveFilesToggledOn" : "AllowReceiveFilesToggledOff");

        // Turning receiving off while always-accept is on clears both permissions concurrently, so
        // always-accept does not stay on for a device that can no longer send files.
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

        // When receiving is turned off, a cancel is published for every inbound transfer from this
        // device's IP, after the permission calls complete.
        if (!allowSendFiles)
        {
            await _eventFacade.PublishAsync(new CancelAllTransfersEvent(InOut.In, Device.Device.DeviceIp), ct);
        }
    }

    private async Task ChangeAlwaysAcceptFilesPermission(CancellationToken ct)
    {
        // As with the receive toggle, the new value is the inverse of the current Device flag.
        var alwaysAcceptFiles = !Device.AlwaysAcceptFiles;
        await _eventFacade.PublishAsync(new AnalyticsEvent(UIAnalyticItemType.Button, "auto_accept_files", "meshnet_permissions_screen", alwaysAcceptFiles ? "on" : "off"), ct);
        _logger.LogUserJourneyEvent(alwaysAcceptFiles ? "AlwaysAcceptFilesToggledOn" : "AlwaysAcceptFilesToggledOff");

        await _meshnetServiceDevices.PermissionAlwaysAcceptFiles(Device.Device, alwaysAcceptFiles);
    }

    public async Task OpenFileSharingPermissionPage()
    {
        _logger.LogUserJourneyEvent("MeshnetDeviceFileSharingLearnMoreHyperlinkClicked");
        // The analytics event is published with the default token and so is not cancellable. The
        // documentation page opens only after publishing completes.
        await _eventFacade.PublishAsync(new AnalyticsEvent(UIAnalyticItemType.ExternalLinkButton, "learn_more", "meshnet_permissions_screen", "file_sharing"), default);
        await _documentationUrlsHandler.OpenMeshnetFileSharingPermissionPage();
    }
}
