/*
 * Shows the pending incoming transfers from one Meshnet peer, chosen by DeviceIp, and lets the
 * user accept the checked files or decline whole sessions. Activation looks up the peer's device
 * and merges its pending sessions into Data. Deactivation empties Data, so each activation
 * rebuilds the list. While the screen is active, file-share events for that peer add, update or
 * remove items through HandleTransferEvent, which ignores events for other peers and logs
 * failures. ConfirmSelected and DeclineAll send the user's choice to the drop service and then
 * close the screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using RalsaFen.Controls.Collections;
using BrareVan.Communication.InProcess;
using BrareVan.MelranexDrop;
using BrareVan.MelranexDrop.Common;
using BrareVan.MelranexDrop.Entities.Sessions;
using BrareVan.MelranexDrop.Utilities;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Meshnet.App.UIServices.MelranexDrop;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing.Events;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing.Extensions;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing.Events;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing.Extensions;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Lists;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Models;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Models.Notifications;
using ItemType = BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing.Models.ItemType;
using TransferableItemModel = BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing.Models.TransferableItemModel;

#nullable enable
namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing;

internal class FileSharingReviewViewModel : Screen,
    IUiEventHandler<FileShareRequestedEvent>,
    IUiEventHandler<FileShareStartedEvent>,
    IUiEventHandler<FileShareRemovedEvent>,
    IUiEventHandler<FileShareFinishedEvent>
{
    private readonly MeshnetDeviceModelList _devices;

    private readonly ILogger<FileSharingViewModel> _logger;

    private readonly ITransfersEntities _transfers;

    private readonly IMelranexDropServiceApp _melranexDrop;
    private readonly IEventFacade _eventFacade;

    /// <summary>
    /// Starts as an empty string. RefreshTransfers and the peer filter in HandleTransferEvent both
    /// read it, so it has to hold the peer's IP by the time the screen activates.
    /// </summary>
    private string _deviceIp;

    private MeshnetDeviceModel? _device;

    public FileSharingReviewViewModel(
        ITransfersEntities transfers,
        IMelranexDropServiceApp melranexDrop,
        MeshnetDeviceModelList devices,
        ILogger<FileSharingViewModel> logger,
        IEventFacade eventFacade)
    {
        _devices = devices;
        _logger = logger;

        _transfers = transfers;
        _melranexDrop = melranexDrop;
        _deviceIp = string.Empty;
        Data = new ObservableRangeCollection<TransferableItemModel>();
        _eventFacade = eventFacade;
    }

    public string DeviceIp
    {
        get => _deviceIp;
        set
        {
            // The comparison is ordinal, and an unchanged value raises no change notification.
            if (string.Equals(_deviceIp, value, StringComparison.Ordinal))
            {
                return;
            }
            _deviceIp = value;
            this.NotifyOfPropertyChange(nameof(DeviceIp));
        }
    }

    public MeshnetDeviceModel? Device
    {
        get => _device;
        private set
        {
            // Setting the same device again raises no notification.
            if (_device == value)
            {
                return;
            }

            _device = value;
            this.NotifyOfPropertyChange(nameof(Device));
        }
    }

    public ObservableRangeCollection<TransferableItemModel> Data { get; }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        await base.OnActivateAsync(cancellationToken);
        // The analytics publish is not awaited, so the refresh below does not wait for it.
        // SafeIgnore is given the logger for the publish's outcome.
        _eventFacade
            .Publish(new AnalyticsEvent(UIAnalyticItemType.Window, "transfer_review", "all_transfers"), cancellationToken)
            .SafeIgnore(_logger);
        RefreshTransfers();
    }

    private void RefreshTransfers()
    {
        // Device is resolved again from the current device list on every activation.
        Device = _devices.FirstWithIp(DeviceIp);

        var sessions = _transfers.GetUserIncomingPendingSessions(DeviceIp);

        // Maps each device that has a non-empty IP by that IP. ToDictionary throws if two such
        // devices share an IP, and each session's Peer has to be a key here for the lookup in the
        // merge below.
        var devices = _devices
            .Where(d => !string.IsNullOrEmpty(d.DeviceIp))
            .ToDictionary(x => x.DeviceIp);

        // Items and sessions are both matched by SessionId. A session without items becomes items
        // through ToTransfers with its peer's device, and a matched item is updated from its
        // session. RemoveExisting marks an item whose FileId is no longer found under the
        // session's root.
        Data.MergeFrom(
            sessions,
            new MergeExtensions.MergeSettings<TransferableItemModel, Session, Guid>(
                item => item.SessionId,
                item => item.SessionId,
                x => x.ToTransfers(devices[x.Peer]),
                (x, y) => y.Update(x),
                null)
            {
                RemoveExisting = (source, target) =>
                    source.Root.FindChild(target.FileId) is null
            });
    }

    protected override async Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
    {
        await base.OnDeactivateAsync(close, cancellationToken);
        // The next activation rebuilds the list from the transfer store.
        Data.Clear();
    }

    public Task Handle(FileShareRequestedEvent notification, CancellationToken cancellationToken) =>
        HandleTransferEvent(notification.TransferSession.Peer, () => OnTransferAdded(notification.TransferSession));

    /// <summary>
    /// Once a transfer starts it is no longer pending, so every item of its session leaves the
    /// list; a null fileId matches all of them.
    /// </summary>
    public Task Handle(FileShareStartedEvent notification, CancellationToken cancellationToken) =>
        HandleTransferEvent(notification.Session.Peer, () => OnTransferDeleted(notification.Session.SessionId, null));

    /// <summary>
    /// There is no peer filter, because removal is keyed only by session and file id.
    /// </summary>
    public Task Handle(
        FileShareRemovedEvent notification,
        CancellationToken cancellationToken) => HandleTransferEvent(
            null,
            () => OnTransferDeleted(notification.SessionId, notification.FileId));

    /// <summary>
    /// Without a session only the transfer id is known, so that file's items are removed. With a
    /// session, that file's items are refreshed or dropped against the session's current tree.
    /// </summary>
    public Task Handle(FileShareFinishedEvent notification, CancellationToken cancellationToken) =>
        notification.Session is null
            ? HandleTransferEvent(
                null,
                () => OnTransferDeleted(notification.TransferFinished.TransferId,
                    notification.TransferFinished.AdditionalEventData.FileId))
            : HandleTransferEvent(
                notification.Session.Peer,
                () => OnTransferUpdated(notification.Session, notification.TransferFinished.AdditionalEventData.FileId));

    public void Close()
    {
        _eventFacade
            .Publish(new AnalyticsEvent(UIAnalyticItemType.Button, "close", "transfer_review"));
    }

    private void OnTransferAdded(Session session)
    {
        // Single throws unless exactly one device has the session's peer IP. HandleTransferEvent
        // catches and logs that exception.
        var device = _devices.Single(x => x.DeviceIp == session.Peer);

        var files = session.ToTransfers(device);

        Data.AddRange(files);
    }

    private void OnTransferUpdated(Session session, string? fileId)
    {
        // Takes this session's items that are the named file, or all of its items when fileId is
        // null or empty. Items that are not files always qualify, so they are refreshed along with
        // the file. ToArray takes a snapshot so that Data can be changed inside the loop.
        var allItems = Data.Where(x => x.SessionId == session.SessionId && (string.IsNullOrEmpty(fileId) || x.FileId == fileId || x.ItemType != ItemType.File)).
            ToArray();

        foreach (var item in allItems)
        {
            // An item missing from the session's current tree is dropped, and the rest take on the
            // session's new state.
            if (session.Root.FindChild(item.FileId) is null)
            {
                Data.Remove(item);
            }
            else
            {
                item.Update(session);
            }
        }
    }

    private void OnTransferDeleted(Guid sessionId, string? fileId)
    {
        // A null or empty fileId removes every item of the session; otherwise only items with that
        // FileId are removed.
        var allItems = Data.Where(x => x.SessionId == sessionId && (string.IsNullOrEmpty(fileId) || x.FileId == fileId))
            .ToArray();

        Data.RemoveRange(allItems);
    }

    /// <summary>
    /// Common gate for transfer events. It does nothing while the screen is inactive, and a
    /// non-null peer must equal DeviceIp exactly; a null peer skips that check. Exceptions from the
    /// action are logged, not rethrown, and the returned task is always already complete.
    /// </summary>
    private Task HandleTransferEvent(string? peer, Action action)
    {
        if (!IsActive)
        {
            return Task.CompletedTask;
        }

        if (peer is not null && !peer.Equals(DeviceIp))
        {
            return Task.CompletedTask;
        }

        try
        {
            action.Invoke();
        }
        catch (Exception e)
        {
            _logger.LogError(e, "FileSharingReview transfer refresh failed");
        }

        return Task.CompletedTask;
    }

    public async Task ConfirmSelected()
    {
        _eventFacade
            .Publish(new AnalyticsEvent(UIAnalyticItemType.Button, "confirm_selected", "transfer_review"))
            .SafeIgnore(_logger);

        // Flattens every item to its leaves and keeps only files that are not in progress. Only
        // these files take part in the accept and decline decisions.
        var allTransfers = Data
            .SelectMany(x => x.GetLeafsOf(ite => ite.Children))
            .Where(x => x.ItemType == ItemType.File && x.TransferStatus != SessionNodeStatus.InProgress)
            .ToArray();

        // IsChecked == true counts null as unchecked. The checked files are grouped into one
        // accept request per session.
        var toAccept = allTransfers
        .Where(x => x.IsChecked == true)
        .GroupBy(x => x.SessionId)
        .Select(x => new AcceptTransferInfo(
            x.Key,
            x.Select(f => f.FileId).ToArray())
        ).ToArray();

        if (toAccept.Length > 0)
        {
            await _melranexDrop.AcceptTransfers(toAccept);
        }

        // A session is declined only if none of its files was accepted. Example: session A has f1
        // checked and f2 unchecked, and session B has f3 unchecked. toAccept is A with [f1], the
        // sessions with unchecked files are {A, B}, and Except leaves {B}. f2 is simply not
        // accepted.
        var toDecline = allTransfers
            .Where(x => x.IsChecked != true)
            .Select(x => x.SessionId)
            .Distinct()
            .Except(toAccept.Select(x => x.Id))
            .ToArray();

        if (toDecline.Length > 0)
        {
            await _melranexDrop.DeclineTransfers(toDecline);
        }

        // The screen closes only after both service calls have finished.
        await TryCloseAsync();
    }

    public async Task DeclineAll()
    {
        _eventFacade
            .Publish(new AnalyticsEvent(UIAnalyticItemType.Button, "decline_all", "transfer_review"))
            .SafeIgnore(_logger);

        // Works on top-level items rather than leaves. Each session with a top-level item that is
        // not in progress is declined once.
        var toDecline = Data.Where(x => x.TransferStatus != SessionNodeStatus.InProgress)
            .Select(x => x.SessionId)
            .Distinct()
            .ToArray();

        await _melranexDrop.DeclineTransfers(toDecline);

        await TryCloseAsync();
    }
}
