/*
 * Hosts the Meshnet screens shown while Meshnet is on and switches among them. On initialization
 * it adds the devices list, the linked-devices area and the device-details screen as children, and
 * it activates the devices list first whenever this conductor activates. Navigate maps a
 * NavigationType to one child, logs a user-journey event, announces the child as a breadcrumb when
 * it is one, and activates it. File sharing is the exception: it is opened by publishing a message
 * instead. Two event handlers keep bindable flags for file-sharing availability and pending
 * received invitations in step with published events.
 */
using Caliburn.Micro;
using MediatR;
using Microsoft.Extensions.Logging;
using RalsaFen.Controls.Controls.Navigation;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Meshnet.App.UIServices.Meshnet.LinkedDevices;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.LinkDevices;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Messages;
using BrareVan.LorbeRel.Meshnet.App.Messages.FileSharing;
using BrareVan.LorbeRel.Meshnet.App.Messages.Meshnet;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Infrastructure.Logging.Extensions;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet;

/// <summary>
/// Caliburn's OneActive collection conductor keeps one child active at a time, so activating one
/// child deactivates the child shown before it.
/// </summary>
internal class MeshnetTurnedOnViewModel : Conductor<Screen>.Collection.OneActive,
    IEventHandler<FileSharingEnabledChanged>, IEventHandler<MeshnetUpdateInvitations>
{
    private readonly IEventFacade _eventFacade;
    private readonly ILinkedDevicesService _linkedDevicesService;
    private readonly ILogger<MeshnetTurnedOnViewModel> _logger;

    private bool _isFileSharingEnabled;
    private bool _receivedInvitationsPending;

    public MeshnetTurnedOnViewModel(MeshnetDevicesViewModel meshnetDevicesViewModel,
        MeshnetLinkedDevicesMainViewModel meshnetLinkedDevicesMainViewModel,
        MeshnetDeviceDetailsViewModel meshnetDeviceDetailsViewModel,
        FileSharingViewModel fileSharingViewModel,
        IEventFacade eventFacade,
        ILinkedDevicesService linkedDevicesService,
        ILogger<MeshnetTurnedOnViewModel> logger)
    {
        _eventFacade = eventFacade;
        _linkedDevicesService = linkedDevicesService;
        _logger = logger;

        MeshnetDevices = meshnetDevicesViewModel;
        MeshnetLinkedDevicesMain = meshnetLinkedDevicesMainViewModel;
        MeshnetDeviceDetailsViewModel = meshnetDeviceDetailsViewModel;
        FileSharingViewModel = fileSharingViewModel;
    }

    public MeshnetDevicesViewModel MeshnetDevices { get; }
    public MeshnetLinkedDevicesMainViewModel MeshnetLinkedDevicesMain { get; }
    public MeshnetDeviceDetailsViewModel MeshnetDeviceDetailsViewModel { get; }
    public FileSharingViewModel FileSharingViewModel { get; }

    /// <summary>
    /// A change notification is raised only when the value actually changes, so repeated
    /// FileSharingEnabledChanged events carrying the same value cause no UI refresh.
    /// </summary>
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
            NotifyOfPropertyChange();
        }
    }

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
            NotifyOfPropertyChange();
        }
    }

    protected override Task OnInitializeAsync(CancellationToken cancellationToken)
    {
        // FileSharingViewModel is not among these children; the FileShare navigation case opens
        // file sharing by publishing a message rather than by activating a child here.
        Items.AddRange(new Screen[]
        {
            MeshnetDevices,
            MeshnetLinkedDevicesMain,
            MeshnetDeviceDetailsViewModel
        });

        return Task.CompletedTask;
    }

    protected override async Task OnActivateAsync(CancellationToken ct)
    {
        // Activating the devices list before the base call makes it the active child, so each
        // reactivation of this screen shows the main list rather than the last child shown.
        await ActivateItemAsync(MeshnetDevices, ct);
        await base.OnActivateAsync(ct);
    }

    public Task Handle(FileSharingEnabledChanged notification, CancellationToken ct)
    {
        IsFileSharingEnabled = notification.IsEnabled;
        return Task.CompletedTask;
    }

    public async Task Navigate(NavigationType navigationType)
    {
        Screen viewModelToShow;
        switch (navigationType)
        {
            // File sharing returns early: no child is activated and no breadcrumb is published.
            case NavigationType.FileShare:
                {
                    _logger.LogUserJourneyEvent("MeshnetFileShareClicked");

                    await _eventFacade.PublishAsync(new ShowFileSharingMainWindow());
                    return;
                }

            case NavigationType.DeviceLinking:
                {
                    _logger.LogUserJourneyEvent("MeshnetDeviceLinkingClicked");

                    viewModelToShow = MeshnetLinkedDevicesMain;
                    break;
                }

            case NavigationType.DevicePermissions:
                {
                    _logger.LogUserJourneyEvent("DeviceDetailsClicked");

                    viewModelToShow = MeshnetDeviceDetailsViewModel;
                    break;
                }

            // Main and any NavigationType value not listed above fall back to the devices list.
            case NavigationType.Main:
            default:
                {
                    viewModelToShow = MeshnetDevices;
                    break;
                }
        }

        // Only children that implement IBreadcrumb are announced. The publish task is not awaited;
        // it is handed to SafeIgnore with the logger, so the activation below does not wait on it.
        if (viewModelToShow is IBreadcrumb breadCrumb)
        {
            _eventFacade.PublishAsync(new NavigateToMeshnetBreadcrumb { Breadcrumb = breadCrumb })
                .SafeIgnore(_logger);
        }

        await ActivateItemAsync(viewModelToShow);
    }
    public Task Handle(MeshnetUpdateInvitations notification, CancellationToken ct)
    {
        // The flag is read from the service when the event is handled, not from the notification.
        // An empty ReceivedInvites array gives false, and one or more entries give true.
        ReceivedInvitationsPending = _linkedDevicesService.ReceivedInvites.Length > 0;
        return Task.CompletedTask;
    }
}
