/*
 * Keeps a short, ordered list of devices for the file-sharing dashboard, refilled from the shared
 * device list whenever that list changes, a file share is queued, or the transfer service starts
 * or stops. Devices are ranked so that those that accept files and have a valid IP come first,
 * then by the time of their latest outgoing transfer, then local devices, then display name.
 * Transfer times live in a peer-keyed dictionary that the start event reloads from outgoing
 * session history and that each queued share updates. While sharing is stopped the list stays
 * empty; otherwise every refresh rewrites it in place under a write lock.
 */
using System.Collections.Concurrent;
using BrareVan.MelranexDrop.Entities.Sessions;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing.Events;
using BrareVan.MelranexDrop.Common;
using BrareVan.LorbeRel.Meshnet.App.Collections;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Lists;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Models;
using LorbeRel.Shared;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing.Events;
using RalsaFen.Controls.Collections;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing;

internal class FileSharingDashboardRecentDevices :
    ObservableRangeCollection<MeshnetDeviceModel>,
    IEventHandler<FileShareQueuedEvent>,
    IEventHandler<MelranexDropStarted>,
    IEventHandler<MelranexDropStopped>
{
    /// <summary>
    /// A refresh that finds fewer ranked devices than this clears the list; with the default of 1
    /// only an empty source does so.
    /// </summary>
    public int MinCount { get; init; } = 1;
    /// <summary>
    /// Number of slots kept after a non-clearing refresh; slots with no device get an Empty
    /// placeholder.
    /// </summary>
    public int MaxCount { get; init; } = 2;

    private bool _isFileSharingStarted;
    private readonly MeshnetDeviceModelList _source;
    private readonly ITransfersEntities _transfers;
    /// <summary>
    /// Keys come from session peers and are matched against DeviceIp when ranking.
    /// </summary>
    private readonly ConcurrentDictionary<string, DateTime> _recentTransfers = [];
    protected readonly ReaderWriterLockSlim SourceItemsLocker = new();

    public FileSharingDashboardRecentDevices(MeshnetDeviceModelList source, ITransfersEntities transfers)
    {
        _source = source;
        _transfers = transfers;
        // The first refresh here only clears, because sharing is not yet marked as started.
        source.CollectionItemsChanged += (_, _) => Refresh();
        Refresh();
    }

    public Task Handle(FileShareQueuedEvent notification, CancellationToken cancellationToken)
    {
        // Either branch stores the newest queued session's creation time, so a repeat peer is
        // simply overwritten.
        _recentTransfers.AddOrUpdate(notification.Session.Peer,
            _ => notification.Session.CreatedTime,
            (_, _) => notification.Session.CreatedTime);

        Refresh();

        return Task.CompletedTask;
    }

    public Task Handle(MelranexDropStarted notification, CancellationToken cancellationToken)
    {
        // Sorting before grouping keeps the newest session first in each group, so First() gives
        // the peer's latest outgoing transfer.
        var sessionHistory = _transfers.GetAllWhere(x => x.Direction == InOut.Out).OrderByDescending(x => x.CreatedTime)
            .GroupBy(x => x.Peer)
            .ToDictionary(x => x.Key, x => x.First().CreatedTime);

        // Clearing first drops times for peers that no longer appear in history.
        _recentTransfers.Clear();
        _recentTransfers.AddRange(sessionHistory);
        _isFileSharingStarted = true;
        Refresh();

        return Task.CompletedTask;
    }

    public Task Handle(MelranexDropStopped notification, CancellationToken cancellationToken)
    {
        _isFileSharingStarted = false;
        Refresh();

        return Task.CompletedTask;
    }

    private void Refresh()
    {
        SourceItemsLocker.EnterWriteLock();
        try
        {
            if (!_isFileSharingStarted)
            {
                Clear();
                return;
            }

            IList<MeshnetDeviceModel> items = GetRecentDevices();
            if (items.Count < MinCount)
            {
                Clear();
                return;
            }

            // For example, with MaxCount 2 and ranked items [A], slot 0 gets A and slot 1 gets an
            // Empty placeholder.
            for (var tIndex = 0; tIndex < MaxCount; tIndex++)
            {
                var newItem = items.Count > tIndex ? items[tIndex] : MeshnetDeviceModel.Empty();
                // Empty placeholders are never looked up, so they are always inserted or assigned.
                var currentIndex = newItem.IsEmpty ? -1 : IndexOf(newItem);
                if (currentIndex < 0)
                {
                    if (Count < MaxCount)
                        Insert(tIndex, newItem);
                    else if (this[tIndex] != newItem)
                        this[tIndex] = newItem;
                }
                else
                {
                    if (currentIndex != tIndex)
                    {
                        // otherIndex is where the device now in slot tIndex belongs in the new
                        // order; if that is past newItem's position, it is moved there and the
                        // same slot is checked again.
                        var otherIndex = items.IndexOf(this[tIndex]);
                        // Move only if the item was moved backwards, otherwise pointless.
                        if (otherIndex != -1 && otherIndex > currentIndex)
                        {
                            Move(tIndex, otherIndex);
                            tIndex--;
                        }
                        else
                        {
                            Move(currentIndex, tIndex);
                        }
                    }
                }
            }
        }
        finally
        {
            SourceItemsLocker.ExitWriteLock();
        }
    }

    private MeshnetDeviceModel[] GetRecentDevices()
    {
        // Descending on a bool puts true first; devices without a recorded transfer sort last
        // through DateTime.MinValue.
        return _source
            .OrderByDescending(x => x.PeerAllowsSendFiles && x.HasValidIp())
            .ThenByDescending(x => x.HasValidIp() && _recentTransfers.TryGetValue(x.DeviceIp, out var date) ? date : DateTime.MinValue)
            .ThenByDescending(x => x.IsLocal)
            .ThenBy(x => x.DeviceDisplayName)
            .Take(MaxCount)
            .ToArray();

    }
}
