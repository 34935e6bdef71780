/*
 * Conducts the Meshnet turned-on area and keeps one child screen active at a time: the devices
 * list, the linked-devices main screen or the device-details screen. The three screens are added
 * to Items on initialization, and the devices list is activated each time the conductor activates.
 * Navigate picks a child by navigation type and announces it as a breadcrumb when it implements
 * IBreadcrumb. File sharing goes through the shell navigator instead. Two event handlers keep
 * IsFileSharingEnabled and ReceivedInvitationsPending in step with file-sharing and invitation
 * events.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using RalsaFen.Controls.Controls.Navigation;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Meshnet.App.Messages.Meshnet;
using BrareVan.LorbeRel.Meshnet.App.UIServices.Meshnet.LinkedDevices;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Messages;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Utilities;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.OldMeshnet.LinkDevices;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using LorbeRel.Application.UIServices.Navigation;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.OldMeshnet;

internal class OldMeshnetTurnedOnViewModel : Conductor<Screen>.Collection.OneActive,
    IEventHandler<FileSharingEnabledChanged>,
    IEventHandler<MeshnetUpdateInvitations>
{
    private readonly IEventFacade _eventFacade;
    private readonly INavigator _navigator;
    private readonly ILinkedDevicesService _linkedDevicesService;
    private readonly ILogger<OldMeshnetTurnedOnViewModel> _logger;

    public OldMeshnetTurnedOnViewModel(
        OldMeshnetDevicesViewModel meshnetDevicesViewModel,
        OldMeshnetLinkedDevicesMainViewModel meshnetLinkedDevicesMainViewModel,
        OldMeshnetDeviceDetailsViewModel meshnetDeviceDetailsViewModel,
        FileSharingViewModel fileSharingViewModel,
        IEventFacade eventFacade,
        INavigator navigator,
        ILinkedDevicesService linkedDevicesService,
        ILogger<OldMeshnetTurnedOnViewModel> logger)
    {
        _eventFacade = eventFacade;
        _navigator = navigator;
        _linkedDevicesService = linkedDevicesService;
        _logger = logger;
        MeshnetDevices = meshnetDevicesViewModel;
        MeshnetLinkedDevicesMain = meshnetLinkedDevicesMainViewModel;
        OldMeshnetDeviceDetailsViewModel = meshnetDeviceDetailsViewModel;
        FileSharingViewModel = fileSharingViewModel;
    }

    public OldMeshnetDevicesViewModel MeshnetDevices { get; }

    public OldMeshnetLinkedDevicesMainViewModel MeshnetLinkedDevicesMain { get; }

    public OldMeshnetDeviceDetailsViewModel OldMeshnetDeviceDetailsViewModel { get; }

    public FileSharingViewModel FileSharingViewModel { get; }

    private bool _isFileSharingEnabled;
    public bool IsFileSharingEnabled
    {
        get => _isFileSharingEnabled;
        set
        {
            if (_isFileSharingEnabled == value)
            {
                return;
            }

            _isFileSharingEnabled = value;
            NotifyOfPropertyChange(nameof(IsFileSharingEnabled));
        }
    }

    private bool _receivedInvitationsPending;
    public bool ReceivedInvitationsPending
    {
        get => _receivedInvitationsPending;
        set
        {
            if (_receivedInvitationsPending == value)
            {
                return;
            }

            _receivedInvitationsPending = value;
            NotifyOfPropertyChange(nameof(ReceivedInvitationsPending));
        }
    }

    protected override Task OnInitializeAsync(CancellationToken cancellationToken)
    {
        // Only these three screens join the conductor's collection; FileSharingViewModel is
        // exposed as a property but stays outside it.
        Items.AddRange(new Screen[]
        {
            MeshnetDevices, MeshnetLinkedDevicesMain, OldMeshnetDeviceDetailsViewModel,
        });
        return Task.CompletedTask;
    }

    protected override async Task OnActivateAsync(CancellationToken ct)
    {
        // Activating the devices list before base activation makes it the active child whenever
        // the conductor is shown, so any earlier sub-page is replaced.
        await ActivateItemAsync(MeshnetDevices, ct);
        await base.OnActivateAsync(ct);
    }

    public Task Handle(FileSharingEnabledChanged notification, CancellationToken ct)
    {
        // Takes the value straight from the event with no further check.
        IsFileSharingEnabled = notification.IsEnabled;
        return Task.CompletedTask;
    }

    public async Task Navigate(NavigationType navigationType)
    {
        Screen screenToNavigate;
        switch (navigationType)
        {
            // File sharing leaves this conductor through the navigator and returns early, so no
            // breadcrumb is published and the active child stays as it was.
            case NavigationType.FileShare:
                _logger.LogUserJourneyEvent(MeshnetJourneys.MeshnetFileShareClicked.ToString());
                await _navigator.NavigateToFileSharing(CancellationToken.None);
                return;

            case NavigationType.DeviceLinking:
                _logger.LogUserJourneyEvent(MeshnetJourneys.MeshnetDeviceLinkingClicked.ToString());
                screenToNavigate = MeshnetLinkedDevicesMain;
                break;

            case NavigationType.DevicePermissions:
                _logger.LogUserJourneyEvent(MeshnetJourneys.DeviceDetailsClicked.ToString());
                screenToNavigate = OldMeshnetDeviceDetailsViewModel;
                break;

            // Any other navigation type falls back to the devices list.
            default:
                screenToNavigate = MeshnetDevices;
                break;
        }

        // Only screens implementing IBreadcrumb are announced; the event is handed to SafeIgnore
        // rather than awaited.
        if (screenToNavigate is IBreadcrumb breadcrumb)
        {
            _eventFacade.Publish(new NavigateToMeshnetBreadcrumb
                {
                    Breadcrumb = breadcrumb,
                })
                .SafeIgnore(_logger);
        }

        // With OneActive, activating the chosen screen deactivates the previous one; no
        // cancellation token is passed here.
        await ActivateItemAsync(screenToNavigate);
    }

    public Task Handle(MeshnetUpdateInvitations notification, CancellationToken ct)
    {
        // Pending when the linked-devices service holds at least one received invite; zero invites
        // gives false.
        ReceivedInvitationsPending = _linkedDevicesService.ReceivedInvites.Length != 0;
        return Task.CompletedTask;
    }
}
