/*
 * Backs the Meshnet screen. It shows linked devices in two bound lists (personal and external),
 * tracks which tab is selected and counts pending outbound transfers. It also exposes commands for
 * device actions and invitations. Setup happens in stages. OnInitializeAsync wires the shared
 * device list's change events once and builds both lists. OnActivateAsync resets the tab and
 * recounts transfers each time the screen is shown. Device changes are queued through the
 * dispatcher to RefreshDevices, which sorts the devices and edits the bound collections in place.
 * Every handled file-share or MelranexDrop event triggers another transfer recount.
 */
using RalsaFen.Controls.Collections;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using MediatR;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Meshnet.App.Messages.Meshnet;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing.Events;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.OldMeshnet.Lists.LinkDevices;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.MeshnetShared;
using BrareVan.LorbeRel.Meshnet.Contracts.Models;
using BrareVan.MelranexDrop;
using BrareVan.MelranexDrop.Common;
using BrareVan.MelranexDrop.Entities.Sessions;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.UI.Commands;
using LorbeRel.Application.UIServices.Navigation;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing.Events;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Lists;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Models;
using LorbeRel.Core.Interfaces.Analytics;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet;

internal class MeshnetOnViewModel
    : Screen,
      IEventHandler<FileShareRequestedEvent>,
      IEventHandler<FileShareStartedEvent>,
      IEventHandler<FileShareFinishedEvent>,
      IEventHandler<MelranexDropStarted>,
      IEventHandler<MelranexDropStopped>
{
    /// <summary>
    /// Shared device source, enumerated for linked devices and also read through its Current entry,
    /// which RefreshDevices appends before filtering.
    /// </summary>
    private readonly MeshnetDeviceModelList _deviceList;
    private readonly ITransfersEntities _transfersEntities;
    private readonly IMeshnetDeviceHandler _meshnetDeviceHandler;
    private readonly FileSharingNewTransferViewModel _fileSharingNewTransfer;
    private readonly IEventFacade _eventFacade;
    private readonly IBridaLiaAnalytics _analytics;
    private readonly INavigator _navigator;
    private readonly IDispatcher _dispatcher;

    private readonly ILogger<MeshnetOnViewModel> _logger;

    /// <summary>
    /// Holds the enum's default value until the first activation sets it to All.
    /// </summary>
    private MeshnetDevicesTab _selectedTab;
    private int _pendingTransfersCount;

    /// <summary>
    /// Holds only devices whose IsLocal is true, in RefreshDevices order. It is edited in place by
    /// Synchronize rather than replaced, so bindings see individual inserts, moves and removals.
    /// </summary>
    public ObservableCollection<MeshnetDeviceModel> PersonalDevices { get; } = [];

    /// <summary>
    /// Holds the non-local counterpart of PersonalDevices, kept in the same order and updated the
    /// same way.
    /// </summary>
    public ObservableCollection<MeshnetDeviceModel> ExternalDevices { get; } = [];

    public MeshnetOnViewModel(
        MeshnetDeviceModelList devices,
        MeshnetToggleComponentViewModel meshnetToggle,
        OldMeshnetReceivedInvitationsListViewModel receivedInvitations,
        OldMeshnetSentInvitationsListViewModel sentInvitations,
        FileSharingNewTransferViewModel fileSharingNewTransfer,
        ITransfersEntities transfersEntities,
        IMeshnetDeviceHandler meshnetDeviceHandler,
        IEventFacade eventFacade,
        IBridaLiaAnalytics analytics,
        INavigator navigator,
        IDispatcher dispatcher,
        ICommandFactory commandFactory,
        ILogger<MeshnetOnViewModel> logger)
    {
        _deviceList = devices;
        _transfersEntities = transfersEntities;
        _meshnetDeviceHandler = meshnetDeviceHandler;
        _fileSharingNewTransfer = fileSharingNewTransfer;
        _eventFacade = eventFacade;
        _analytics = analytics;
        _navigator = navigator;
        _dispatcher = dispatcher;
        _logger = logger;

        MeshnetToggle = meshnetToggle;
        ReceivedInvitations = receivedInvitations;
        SentInvitations = sentInvitations;

        // Each command is built by the factory under its own property name and forwards to the
        // method of the same purpose. The typed variants pass the bound device, tab or invitation
        // as the parameter.
        SelectTabCommand = commandFactory.Create<MeshnetDevicesTab>(
            nameof(SelectTabCommand),
            SelectTab);
        ViewFileTransfersCommand = commandFactory.Create(
            nameof(ViewFileTransfersCommand),
            ViewFileTransfers);
        InviteDeviceCommand = commandFactory.Create(
            nameof(InviteDeviceCommand),
            InviteDevice);
        ManageDevicePermissionsCommand = commandFactory.Create<MeshnetDeviceModel>(
            nameof(ManageDevicePermissionsCommand),
            ManageDevicePermissions);
        SendFileCommand = commandFactory.Create<MeshnetDeviceModel>(
            nameof(SendFileCommand),
            SendFile);
        SendFolderCommand = commandFactory.Create<MeshnetDeviceModel>(
            nameof(SendFolderCommand),
            SendFolder);
        RenameDeviceCommand = commandFactory.Create<MeshnetDeviceModel>(
            nameof(RenameDeviceCommand),
            RenameDevice);
        UnlinkDeviceCommand = commandFactory.Create<MeshnetDeviceModel>(
            nameof(UnlinkDeviceCommand),
            UnlinkDevice);
        ViewInvitationCommand = commandFactory.Create<MeshnetInvitation>(
            nameof(ViewInvitationCommand),
            ViewInvitation);
    }

    public MeshnetToggleComponentViewModel MeshnetToggle { get; }

    public OldMeshnetReceivedInvitationsListViewModel ReceivedInvitations { get; }

    public OldMeshnetSentInvitationsListViewModel SentInvitations { get; }

    public MeshnetDevicesTab SelectedTab
    {
        get => _selectedTab;
        // The equality guard means reselecting the current tab raises no notifications. The three
        // visibility flags are derived from this value, so each of them is notified here along
        // with SelectedTab itself.
        private set
        {
            if (_selectedTab == value)
            {
                return;
            }
            _selectedTab = value;
            NotifyOfPropertyChange(nameof(ArePersonalDevicesShown));
            NotifyOfPropertyChange(nameof(AreExternalDevicesShown));
            NotifyOfPropertyChange(nameof(AreInvitationsShown));
            NotifyOfPropertyChange(nameof(SelectedTab));
        }
    }

    /// <summary>
    /// The All tab shows both device lists at once, and the Invitations tab shows neither.
    /// </summary>
    public bool ArePersonalDevicesShown => SelectedTab is MeshnetDevicesTab.All or MeshnetDevicesTab.Personal;

    public bool AreExternalDevicesShown => SelectedTab is MeshnetDevicesTab.All or MeshnetDevicesTab.External;

    public bool AreInvitationsShown => SelectedTab is MeshnetDevicesTab.Invitations;

    public int PendingTransfersCount
    {
        get => _pendingTransfersCount;
        // Only RefreshPendingTransfersCount sets this, and the guard skips notification when a
        // recount gives the same number.
        private set
        {
            if (_pendingTransfersCount == value)
            {
                return;
            }
            _pendingTransfersCount = value;
            NotifyOfPropertyChange(nameof(PendingTransfersCount));
        }
    }

    public IAsyncRelayCommand<MeshnetDevicesTab> SelectTabCommand { get; }

    public IAsyncRelayCommand ViewFileTransfersCommand { get; }

    public IAsyncRelayCommand InviteDeviceCommand { get; }

    public IAsyncRelayCommand<MeshnetDeviceModel> ManageDevicePermissionsCommand { get; }

    public IAsyncRelayCommand<MeshnetDeviceModel> SendFileCommand { get; }

    public IAsyncRelayCommand<MeshnetDeviceModel> SendFolderCommand { get; }

    public IAsyncRelayCommand<MeshnetDeviceModel> RenameDeviceCommand { get; }

    public IAsyncRelayCommand<MeshnetDeviceModel> UnlinkDeviceCommand { get; }

    public IAsyncRelayCommand<MeshnetInvitation> ViewInvitationCommand { get; }

    /// <summary>
    /// Each file-share and MelranexDrop lifecycle event triggers a full recount of pending outbound
    /// sessions. The event payload is never read.
    /// </summary>
    public Task Handle(FileShareRequestedEvent notification, CancellationToken ct)
        => RefreshPendingTransfersCount();

    public Task Handle(FileShareStartedEvent notification, CancellationToken ct)
        => RefreshPendingTransfersCount();

    public Task Handle(FileShareFinishedEvent notification, CancellationToken ct)
        => RefreshPendingTransfersCount();

    public Task Handle(MelranexDropStarted notification, CancellationToken ct)
        => RefreshPendingTransfersCount();

    public Task Handle(MelranexDropStopped notification, CancellationToken ct)
        => RefreshPendingTransfersCount();

    /// <summary>
    /// Runs synchronously and returns a completed task only to fit the async command signature.
    /// </summary>
    public Task SelectTab(MeshnetDevicesTab tab, CancellationToken ct)
    {
        SelectedTab = tab;
        return Task.CompletedTask;
    }

    public async Task ViewFileTransfers(CancellationToken ct)
    {
        _logger.LogUserJourneyEvent("MeshnetFileShareClicked");
        await _navigator.NavigateToFileSharing(ct);
    }

    public async Task InviteDevice(CancellationToken ct)
    {
        _logger.LogUserJourneyEvent("MeshnetInviteDevicesClicked");
        // Reports the click to analytics under the link_devices_screen name, then publishes the
        // event that asks for the invite modal.
        _analytics.ButtonClicked("link_devices_screen", "send_invitation", eventRegion: null);
        await _eventFacade.Publish(new ShowMeshnetInviteModal(), ct);
    }

    /// <summary>
    /// The cancellation token is not forwarded to the handler.
    /// </summary>
    public Task ManageDevicePermissions(MeshnetDeviceModel device, CancellationToken ct)
        => _meshnetDeviceHandler.ShowDeviceDetails(device);

    public Task SendFile(MeshnetDeviceModel device, CancellationToken ct)
        => _fileSharingNewTransfer.SendFiles(device);

    public Task SendFolder(MeshnetDeviceModel device, CancellationToken ct)
        => _fileSharingNewTransfer.SendFolder(device);

    public Task RenameDevice(MeshnetDeviceModel device, CancellationToken ct)
    {
        _analytics.ButtonClicked("meshnet_screen", "rename_device", eventRegion: null);
        return _meshnetDeviceHandler.ShowMeshnetDeviceRenameForm(device);
    }

    /// <summary>
    /// Unlinking from this screen passes redirectToMainWindow: false, so the screen stays.
    /// </summary>
    public Task UnlinkDevice(MeshnetDeviceModel device, CancellationToken ct)
        => _meshnetDeviceHandler.UnlinkDevice(device, redirectToMainWindow: false);

    /// <summary>
    /// Delegates to the received-invitations list so that opening an invitation behaves the same
    /// here as from that list.
    /// </summary>
    public Task ViewInvitation(MeshnetInvitation invitation, CancellationToken ct)
        => ReceivedInvitations.ViewInvite(invitation);

    protected override Task OnInitializeAsync(CancellationToken cancellationToken)
    {
        // These subscriptions are made on initialization only, so reactivating the screen does not
        // add them again. The immediate RefreshDevices fills both lists before the first display.
        _deviceList.CollectionChanged += HandleDevicesChanged;
        _deviceList.CollectionItemsChanged += HandleDeviceItemsChanged;
        RefreshDevices();
        return base.OnInitializeAsync(cancellationToken);
    }

    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // Every activation returns to the All tab, discarding the previous choice, and recounts
        // transfers that may have changed while the screen was inactive.
        SelectedTab = MeshnetDevicesTab.All;
        return RefreshPendingTransfersCount();
    }

    private Task RefreshPendingTransfersCount()
    {
        // Counts only pending sessions whose Direction is Out. For example, 3 pending sessions of
        // which 2 are outgoing give 2. The work is synchronous, and the Task return lets the event
        // handlers and OnActivateAsync pass it straight through.
        PendingTransfersCount = _transfersEntities
            .GetAllPendingSessions()
            .Count(session => session.Direction == InOut.Out);

        return Task.CompletedTask;
    }

    /// <summary>
    /// Queues the rebuild on the dispatcher instead of editing the bound collections on whichever
    /// thread raised the event.
    /// </summary>
    private void HandleDevicesChanged(object? sender, NotifyCollectionChangedEventArgs e)
        => _dispatcher.BeginInvoke(RefreshDevices);

    /// <summary>
    /// Item-level changes also rebuild, because a device's IP, online state or name can change its
    /// sort position or list.
    /// </summary>
    private void HandleDeviceItemsChanged(object? sender, EventArgs e)
        => _dispatcher.BeginInvoke(RefreshDevices);

    private void RefreshDevices()
    {
        // Drops entries marked IsEmpty, appends Current, and then excludes every device with
        // IsCurrent set. Sorting puts devices with an IP first, then online before offline, then
        // names compared case-insensitively. For example, A (has IP, offline), b (has IP, online)
        // and C (no IP, online) end up as b, A, C, since false sorts before true.
        var allDevices = _deviceList
            .Where(device => !device.IsEmpty)
            .Append(_deviceList.Current)
            .Where(device => !device.IsCurrent)
            .OrderBy(device => string.IsNullOrEmpty(device.DeviceIp))
            .ThenBy(device => !device.IsOnline)
            .ThenBy(device => device.DeviceDisplayName, StringComparer.OrdinalIgnoreCase)
            .ToArray();

        // Both lists keep the combined sort order, because each is a filtered slice of allDevices.
        Synchronize(PersonalDevices, [.. allDevices.Where(device => device.IsLocal)]);
        Synchronize(ExternalDevices, [.. allDevices.Where(device => !device.IsLocal)]);
    }

    /// <summary>
    /// Makes target equal to source in content and order using the fewest collection edits it can
    /// find by position. For example, target [A,B,C] and source [C,A] first drops B to give [A,C],
    /// then moves C from index 1 to 0 to give [C,A]; A is already at index 1, so nothing more
    /// changes.
    /// </summary>
    private static void Synchronize(ObservableCollection<MeshnetDeviceModel> target, MeshnetDeviceModel[] source)
    {
        // Walks backwards so removals do not shift the indices still to be visited.
        for (var i = target.Count - 1; i >= 0; i--)
        {
            if (!source.Contains(target[i]))
            {
                target.RemoveAt(i);
            }
        }

        // After step i, positions 0..i of target match source. A missing item is inserted at i,
        // and an existing item is moved up from its later position.
        for (var i = 0; i < source.Length; i++)
        {
            var currentIndex = target.IndexOf(source[i]);
            if (currentIndex < 0)
            {
                target.Insert(i, source[i]);
                continue;
            }

            if (currentIndex != i)
            {
                target.Move(currentIndex, i);
            }
        }
    }
}
