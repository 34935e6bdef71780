/*
 * Builds the list shown in the notification panel from three sources: stored in-app notifications,
 * Braze content cards and drop file-transfer notices. Everything goes into one observable
 * collection, which is re-sorted by priority, category and age. Activation loads the stored
 * notifications, refreshes the transfer notices and sends card impressions, and event handlers
 * then keep the list current. Transfer notices are fetched only while drop is enabled, and
 * DownloadingInProgress is recomputed from the transfer sessions on drop and share events. Close
 * marks notifications that were never handled as closed and publishes shown and state-changed
 * events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using RalsaFen.Controls.Collections;
using BrareVan.Communication.InProcess;
using BrareVan.MelranexDrop.Common;
using BrareVan.MelranexDrop.Core.MelranexDropEvents;
using BrareVan.MelranexDrop.Entities.Sessions;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Notifications.Contracts;
using BrareVan.LorbeRel.Notifications.ViewModels.InAppNotifications.Models;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using LorbeRel.Application.Collections;
using LorbeRel.Application.UIServices.Navigation;
using LorbeRel.Application.ViewModels.FileSharing.Events;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Messages.Header;
using LorbeRel.Core.Messages.InAppNotifications;
using LorbeRel.Core.Models.Braze;
using LorbeRel.Core.Models.InAppNotifications;
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.Core.Models.Notifications.InAppNotifications;
using LorbeRel.Core.Models.Notifications.Other;
using LorbeRel.Shared;

namespace BrareVan.LorbeRel.Notifications.ViewModels.Notifications;

/// <summary>
/// Screen supplies IsActive, which decides whether card impressions are sent on arrival and whether
/// a refresh clears the preview area.
/// </summary>
public class NotificationListViewModel : Screen, IUiEventHandler<InAppNotificationExpired>,
    IUiEventHandler<NewInAppNotificationAddedMessage>, IUiEventHandler<BrazeContentCardsRefreshed>, IUiEventHandler<FileTransferChange>, IUiEventHandler<MelranexDropStarted>, IUiEventHandler<MelranexDropStopped>, IUiEventHandler<FileShareFinishedEvent>, IUiEventHandler<FileShareProgressEvent>, IUiEventHandler<FileShareRequestedEvent>
{
    private readonly IEventFacade _eventFacade;
    private readonly INavigator _navigator;
    private readonly IInAppNotificationService _inAppNotificationService;
    private readonly IMelranexDropNotificationHandler _dropNotificationService;
    private readonly ITransfersEntities _transfersEntities;
    private readonly ILogger<NotificationListViewModel> _logger;
    private readonly ILoggerFactory _loggerFactory;
    /// <summary>
    /// Holds every kind of notice together; ClearMeshnetNotifications removes, as transfer notices,
    /// every entry whose TransferId is not Guid.Empty.
    /// </summary>
    private EnhancedObservableCollection<NotificationBase> notifications = new();
    private bool downloadingInProgress;
    private bool isMelranexDropEnabled;

    public EnhancedObservableCollection<NotificationBase> Notifications
    {
        get => notifications;
        private set
        {
            // Skips the change notification when the same collection instance is assigned again.
            if (Equals(notifications, value))
            {
                return;
            }

            notifications = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Notifications)));
        }
    }

    public bool DownloadingInProgress
    {
        get => downloadingInProgress;
        private set
        {
            if (downloadingInProgress == value)
            {
                return;
            }

            downloadingInProgress = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(DownloadingInProgress)));
        }
    }

    public bool IsMelranexDropEnabled
    {
        get => isMelranexDropEnabled;
        private set
        {
            if (isMelranexDropEnabled == value)
            {
                return;
            }

            isMelranexDropEnabled = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsMelranexDropEnabled)));
        }
    }

    public NotificationListViewModel(IEventFacade eventFacade,
        INavigator navigator,
        IInAppNotificationService inAppNotificationService,
        IMelranexDropNotificationHandler dropNotificationService,
        ITransfersEntities transfersEntities,
        ILogger<NotificationListViewModel> logger,
        ILoggerFactory loggerFactory)
    {
        _eventFacade = eventFacade;
        _navigator = navigator;
        _inAppNotificationService = inAppNotificationService;
        _dropNotificationService = dropNotificationService;
        _transfersEntities = transfersEntities;
        _logger = logger;
        _loggerFactory = loggerFactory;
    }

    /// <summary>
    /// Stored notifications are added before the refresh and impressions so the Braze check sees
    /// the full list; force makes the refresh publish the preview-clear message whatever IsActive
    /// is.
    /// </summary>
    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        PopulateNotifications();
        await RefreshNotifications(true);
        SendBrazeImpressions();
        await base.OnActivateAsync(cancellationToken);
    }

    /// <summary>
    /// Only entries whose data is Braze card data report an impression; SendBrazeImpression skips
    /// cards already viewed or reported.
    /// </summary>
    private void SendBrazeImpressions()
    {
        foreach (var notification in Notifications)
        {
            if (notification.NotificationData is BrazeInAppNotificationData brazeData)
            {
                SendBrazeImpression(brazeData);
            }
        }
    }

    /// <summary>
    /// Cards arriving while the panel is closed send no impression here; the panel's next
    /// activation sends it through SendBrazeImpressions.
    /// </summary>
    private void SendBrazeImpressionIfPanelOpen(BrazeInAppNotificationData brazeData)
    {
        if (IsActive)
        {
            SendBrazeImpression(brazeData);
        }
    }

    /// <summary>
    /// Null, viewed or already-reported cards are skipped, so each card reports at most once.
    /// </summary>
    private void SendBrazeImpression(BrazeInAppNotificationData brazeData)
    {
        if (brazeData is null
            || brazeData.Viewed
            || brazeData.ImpressionSent)
        {
            return;
        }

        // The returned task is not awaited but passed to SafeIgnore with the logger. If
        // OnImpression is null the whole chain does nothing, yet the flag below is still set.
        brazeData.OnImpression?.Invoke().SafeIgnore(_logger);
        brazeData.ImpressionSent = true;
    }

    public async Task Close()
    {
        await UpdateNotificationStates();
    }

    /// <summary>
    /// Removes every entry with the expired Id; nothing happens if none matches.
    /// </summary>
    public async Task Handle(InAppNotificationExpired message, CancellationToken cancellationToken)
    {
        Notifications.RemoveAll(x => x.Id == message.ExpiredNotificationGuid);
        await Task.CompletedTask;
    }

    public Task Handle(NewInAppNotificationAddedMessage message, CancellationToken cancellationToken)
    {
        AddNotification(message.InAppNotification);
        return Task.CompletedTask;
    }

    /// <summary>
    /// An identical set of card message ids leaves the existing card entries untouched. Any
    /// difference replaces all card entries with fresh ones built from the message.
    /// </summary>
    public Task Handle(BrazeContentCardsRefreshed message, CancellationToken cancellationToken)
    {
        if (BrazeCardsUnchanged(message.Cards))
        {
            return Task.CompletedTask;
        }

        Notifications.RemoveAll(notification => notification is BrazeInAppNotification);

        foreach (var card in message.Cards)
        {
            Notifications.Add(new BrazeInAppNotification(_eventFacade, card, _loggerFactory.CreateLogger<InteractiveInAppNotification>()));
            SendBrazeImpressionIfPanelOpen(card);
        }

        ReorderNotifications();

        return Task.CompletedTask;
    }

    /// <summary>
    /// Compares as sets, so order and duplicates are ignored. Existing {A, B} against incoming [B,
    /// A] counts as unchanged, while incoming [A] counts as changed.
    /// </summary>
    private bool BrazeCardsUnchanged(IReadOnlyList<BrazeInAppNotificationData> cards)
    {
        return Notifications.OfType<BrazeInAppNotification>()
                .Select(notification => notification.NotificationData.MessageId)
                .ToHashSet()
                .SetEquals(cards.Select(card => card.MessageId));
    }

    /// <summary>
    /// Only the first entry with this transfer id is checked, and it is removed only when it is a
    /// pending drop notice.
    /// </summary>
    public Task Handle(FileTransferChange message, CancellationToken cancellationToken)
    {
        var foundTransfer = Notifications.FirstOrDefault(x => x.TransferId == message.Transfer);
        if (foundTransfer is not null && foundTransfer is MelranexDropInAppNotificationPending)
        {
            Notifications.Remove(foundTransfer);
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// The flag is set first because both the transfer load and RefreshInProgress return early
    /// while it is false.
    /// </summary>
    public async Task Handle(MelranexDropStarted notification, CancellationToken cancellationToken)
    {
        IsMelranexDropEnabled = true;
        await RefreshNotifications();
        await RefreshInProgress();
    }

    /// <summary>
    /// Existing transfer notices are not removed here; only the in-progress flag is recomputed.
    /// </summary>
    public async Task Handle(MelranexDropStopped notification, CancellationToken cancellationToken)
    {
        IsMelranexDropEnabled = false;
        await RefreshInProgress();
    }

    /// <summary>
    /// Only a rejected file reloads the notice list; other finish reasons just recompute the
    /// in-progress flag.
    /// </summary>
    public async Task Handle(FileShareFinishedEvent notification, CancellationToken ct)
    {
        await RefreshInProgress();
        if (notification.TransferFinished.Reason == TransferFinishedEventReason.FileRejected)
        {
            await RefreshNotifications();
        }
    }

    public async Task Handle(FileShareProgressEvent notification, CancellationToken ct)
    {
        await RefreshInProgress();
        await RefreshNotifications();
    }

    public Task Handle(FileShareRequestedEvent notification, CancellationToken cancellationToken)
    {
        return RefreshNotifications();
    }

    private void ClearMeshnetNotifications()
    {
        Notifications.RemoveAll(x => !x.TransferId.Equals(Guid.Empty));
    }

    /// <summary>
    /// True when drop is enabled and at least one session root is InProgress or Pending. If drop is
    /// disabled the sessions are not queried and the result is false.
    /// </summary>
    private Task RefreshInProgress()
    {
        var isDownloading = IsMelranexDropEnabled && _transfersEntities.GetAllWhere(s =>
                         s.Root.State == SessionNodeStatus.InProgress
                         || s.Root.State == SessionNodeStatus.Pending).Length != 0;

        DownloadingInProgress = isDownloading;
        return Task.CompletedTask;
    }

    /// <summary>
    /// Every entry gets a shown event from the panel with its age, and these publishes run
    /// concurrently. Entries still Undefined become Closed and are reported together in one
    /// state-changed event, published only after all shown events finish.
    /// </summary>
    private async Task UpdateNotificationStates()
    {
        var updateTasks = new List<Task>();
        var affectedNotifications = new List<InAppNotificationData>();

        foreach (var notification in Notifications)
        {
            if (notification.State == InAppNotificationState.Undefined)
            {
                notification.State = InAppNotificationState.Closed;
                notification.IsNotificationShown = true;
                affectedNotifications.Add(notification.NotificationData);
            }

            updateTasks.Add(_eventFacade.PublishAsync(new InAppNotificationShown(notification.NotificationData, InAppInteractiveNotificationClickedSource.Panel, GetNotificationAge(notification.CreationTime)), CancellationToken.None));
        }

        await Task.WhenAll(updateTasks);

        if (affectedNotifications.Count > 0)
        {
            await _eventFacade.PublishAsync(new InAppNotificationsStateChanged(affectedNotifications), CancellationToken.None);
        }
    }

    /// <summary>
    /// ToUniversalTime treats an Unspecified kind as local time. For example, a creation time of
    /// 11:30 UTC with UtcNow at 12:00 gives 30 minutes.
    /// </summary>
    private TimeSpan GetNotificationAge(DateTime creationDate)
    {
        return DateTime.UtcNow - creationDate.ToUniversalTime();
    }

    /// <summary>
    /// Navigates to the sharing history first, then publishes the message that closes the popup.
    /// </summary>
    public async Task OpenFileTransfer()
    {
        await _navigator.NavigateToFileSharingHistory(CancellationToken.None);
        await _eventFacade.PublishAsync(default(CloseInAppNotificationPopup), CancellationToken.None);
    }

    /// <summary>
    /// Transfer notices reload even while the panel is inactive; only the preview-clear message
    /// depends on IsActive or force.
    /// </summary>
    private async Task RefreshNotifications(bool force = false)
    {
        await LoadPendingAndFinishedTransfers();

        // Preview area should only refresh which means it only handles real time or notification bell opening
        if (!IsActive && !force)
        {
            return;
        }

        await _eventFacade.PublishAsync(new InAppNotificationPreviewClearMessage(), CancellationToken.None);
    }

    /// <summary>
    /// Does nothing while drop is disabled, so existing transfer notices are kept as they are.
    /// </summary>
    private async Task LoadPendingAndFinishedTransfers()
    {
        if (!IsMelranexDropEnabled)
        {
            return;
        }

        try
        {
            var pendingTransferNotifications = await _dropNotificationService.GetPendingTransferNotifications();
            // Reuses the result when it is already an array and otherwise materializes it once, so
            // it is not enumerated twice.
            var melranexDropPendingNotifications = pendingTransferNotifications as MelranexDropNotification[] ?? pendingTransferNotifications.ToArray();
            var finishedTransferNotifications = await _dropNotificationService.GetFinishedTransferNotifications();
            var melranexDropFinishedNotifications = finishedTransferNotifications as MelranexDropNotification[] ?? finishedTransferNotifications.ToArray();

            // The old transfer notices are cleared only once both fetches are back, with no await
            // before the adds, so a refresh that overlaps this one cannot add its notices beside
            // these. If either fetch throws, the old notices stay until the next successful refresh.
            ClearMeshnetNotifications();

            // When both fetches are empty the old notices have already been cleared. No reorder is
            // needed because removal keeps the remaining order.
            if (melranexDropPendingNotifications.Length == 0 && melranexDropFinishedNotifications.Length == 0)
            {
                return;
            }

            foreach (var notification in melranexDropPendingNotifications)
            {
                // Pending notices carry no logger or navigator, unlike finished ones.
                Notifications.Add(new MelranexDropInAppNotificationPending(_eventFacade, notification));
            }

            foreach (var melranexDropNotification in melranexDropFinishedNotifications)
            {
                var newNotification = new MelranexDropInAppNotificationFinished(_eventFacade,
                    _navigator,
                    melranexDropNotification,
                    _loggerFactory.CreateLogger<MelranexDropInAppNotificationFinished>());
                Notifications.Add(newNotification);
            }

            ReorderNotifications();
        }
        catch (Exception e)
        {
            // Logs only the exception message, and the list is left as it stood before this
            // refresh.
            _logger.LogError("Failed to get file sharing notifications - {message}", e.Message);
        }
    }

    /// <summary>
    /// Goes through AddNotification, so entries without an app notification and Ids already present
    /// are skipped.
    /// </summary>
    private void PopulateNotifications()
    {
        var notificationDataModels = _inAppNotificationService.GetNotifications();
        foreach (var notificationData in notificationDataModels)
        {
            AddNotification(notificationData);
        }
    }

    /// <summary>
    /// Each successful add re-sorts the whole list.
    /// </summary>
    private void AddNotification(InAppNotificationData notificationData)
    {
        if (notificationData.AppNotification is null)
        {
            return;
        }

        if (Notifications.Any(x => x.Id.Equals(notificationData.Id)))
        {
            return;
        }

        Notifications.Add(new InteractiveInAppNotification(
            _eventFacade,
            notificationData,
            notificationData.AppNotification.Title,
            notificationData.AppNotification.Body,
            _loggerFactory.CreateLogger<InteractiveInAppNotification>(),
            ""));

        ReorderNotifications();
    }

    /// <summary>
    /// Sorts by priority from high to low, then by category rank, then newest first. With equal
    /// priority, a pending notice, a Braze card and a finished notice end up in that order. Clear
    /// plus AddRange refills the same collection instance, so bindings keep pointing at it.
    /// </summary>
    private void ReorderNotifications()
    {
        var orderedNotifications = Notifications
            .OrderByDescending(n => n.NotificationData.Priority)
            .ThenBy(GetCategoryRank)
            .ThenByDescending(n => n.CreationTime.ToUniversalTime())
            .ToArray();

        Notifications.Clear();
        Notifications.AddRange(orderedNotifications);
    }

    /// <summary>
    /// Pending transfers rank 0, finished transfers rank 2 and every other type ranks 1, which
    /// places cards and stored notifications between the two transfer kinds.
    /// </summary>
    private static int GetCategoryRank(NotificationBase notification) => notification switch
    {
        MelranexDropInAppNotificationPending => 0,
        MelranexDropInAppNotificationFinished => 2,
        _ => 1
    };
}
