using BrareVan.Infrastructure.Logging.Extensions;
using Caliburn.Micro;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using RalsaFen.Controls.Collections;
using BrareVan.Communication.InProcess;
using BrareVan.MelranexDrop;
using BrareVan.MelranexDrop.Common;
using BrareVan.MelranexDrop.Entities.Sessions;
using BrareVan.MelranexDrop.Utilities;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Meshnet.App.Collections;
using BrareVan.LorbeRel.Meshnet.App.UIServices.MelranexDrop;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing.Events;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing.Extensions;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing.Helpers;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing.Models;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Uri;
using BrareVan.UI.Localization.Interfaces;
using BrareVan.LorbeRel.Meshnet.App.Collections;
using BrareVan.LorbeRel.Meshnet.App.Collections;
using LorbeRel.Application.Extensions;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing.Events;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing.Extensions;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing.Messages;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Lists;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Models;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Shared;
using static RalsaFen.Controls.Collections.MergeExtensions;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing
{
    internal class FileSharingHistoryViewModel : Screen, IDisposable, IParentLifecycleAware,
        IEventHandler<FileShareRequestedEvent>,
        IEventHandler<FileShareQueuedEvent>,
        IEventHandler<FileShareStartedEvent>,
        IEventHandler<FileShareProgressEvent>,
        IEventHandler<FileShareFinishedEvent>,
        IEventHandler<FileSharePausedEvent>,
        IEventHandler<FileShareRemovedEvent>,
        IEventHandler<MelranexDropStarted>, IEventHandler<MelranexDropStopped>,
        INavigatableSegment
    {
        private readonly ITranslationProvider _translationProvider;
        private readonly ITransfersEntities _transfersEntities;
        private readonly IEventFacade _eventFacade;
        private readonly IMelranexDropServiceApp _melranexDrop;
        private readonly MeshnetDeviceModelList _devices;
        private readonly ILogger<FileSharingHistoryViewModel> _logger;

        private readonly TransferGroupHelper _transferGroupHelper;
        public NavigationSegment Segment { get; }

        public FileSharingHistoryViewModel(
            ITranslationProvider translationProvider,
            ITransfersEntities transfersEntities,
            IEventFacade eventFacade,
            IMelranexDropServiceApp melranexDrop,
            MeshnetDeviceModelList devices,
            ILogger<FileSharingHistoryViewModel> logger)
        {
            Segment = new NavigationSegment("History");

            _translationProvider = translationProvider;
            _translationProvider.ExecuteOnLanguageChanged(HandleLanguageChanged);

            _transfersEntities = transfersEntities;
            _eventFacade = eventFacade;
#pragma warning disable ECS1500
            _melranexDrop = melranexDrop;
#pragma warning restore ECS1500
            _devices = devices;
            _logger = logger;
            _transferGroupHelper = new TransferGroupHelper();

            Data = new GroupedObservableCollection<ITransferGroup, TransferableItemModel>
            {
                Options = new()
                {
                    Group = new()
                    {
                        Selector = _transferGroupHelper.ToDefaultGroup,
                        Sort = new SortDescription<ITransferGroup>
                        {
                            Selector = item => item.Key
                        },
                        Properties =
                        [
                            nameof(TransferableItemModel.CreatedAt),
                            nameof(TransferableItemModel.TransferStatus),
                            nameof(TransferableItemModel.Direction)
                        ],
                        Factory = key => key?.Type == TransferGroupType.Incoming
                            ? new ObservableKeyedGroup<ITransferGroup, DeviceIncomingTransferGroup, TransferableItemModel>(key)
                            {
                                Options = new()
                                {
                                    Group = new()
                                    {
                                        Selector = _transferGroupHelper.ToIncomingGroup,
                                        Sort = new SortDescription<DeviceIncomingTransferGroup>
                                        {
                                            Direction = ListSortDirection.Descending,
                                            Selector = group => group.UpdatedAt
                                        }
                                    }
                                }
                            }
                            : new ObservableGroup<ITransferGroup, TransferableItemModel>(key)
                    },
                    Item = new ItemOptions<TransferableItemModel>()
                    {
                        Sort = new SortDescription<TransferableItemModel>()
                        {
                            Selector = item => item.CreatedAt,
                            Direction = ListSortDirection.Descending,
                        },
                        ObservedProperties = [nameof(TransferableItemModel.TransferStatus)]
                    }
                }
            };
        }

        public GroupedObservableCollection<ITransferGroup, TransferableItemModel> Data { get; }

        public bool IsParentActive => Parent is Screen { IsActive: true };

        public void Dispose()
        {
            _translationProvider.StopExecutingOnLanguageChanged(HandleLanguageChanged);
        }

        private void HandleLanguageChanged(object sender, EventArgs e) => Reset();

        // Resetting transferGroupHelper is important for the correct grouping based on a current date.
        protected override Task OnActivateAsync(CancellationToken cancellationToken)
        {
            if (_transferGroupHelper.Today.Date != DateTime.Today.Date)
            {
                _transferGroupHelper.Today = DateTime.Today.Date;
                Reset();
            }

            ExpandFirstExpandableGroup(false);
            _eventFacade
                .Publish(new AnalyticsEvent(UIAnalyticItemType.Tab, "all_transfers", "file_sharing_view"), cancellationToken)
                .SafeIgnore(_logger);
            return Task.CompletedTask;
        }

        public Task OnParentActivateAsync(CancellationToken cancellationToken)
        {
            RefreshTransfers();
            return Task.CompletedTask;
        }

        public Task OnParentDeactivateAsync(CancellationToken cancellationToken)
        {
            return Task.CompletedTask;
        }

        public Task Handle(MelranexDropStopped notification, CancellationToken cancellationToken)
        {
            Data.Source.Clear();
            _transferGroupHelper.Reset();
            return Task.CompletedTask;
        }

        public Task Handle(MelranexDropStarted notification, CancellationToken cancellationToken)
        {
            RefreshTransfers();
            ExpandFirstExpandableGroup(false);
            return Task.CompletedTask;
        }

        public Task Handle(FileShareRequestedEvent notification, CancellationToken cancellationToken)
        {
            return HandleTransferEvent(() => OnTransferAdded(notification.TransferSession));
        }

        public Task Handle(FileShareQueuedEvent notification, CancellationToken cancellationToken)
        {
            return HandleTransferEvent(() =>
            {
                OnTransferAdded(notification.Session);
                ExpandFirstExpandableGroup(false);
            });
        }

        public Task Handle(FileShareStartedEvent notification, CancellationToken cancellationToken)
        {
            return HandleTransferEvent(() =>
            {
                OnTransferUpdated(notification.Session, notification.TransferStarted.FileId);
            });
        }

        public Task Handle(FileShareProgressEvent notification, CancellationToken cancellationToken)
        {
            return HandleTransferEvent(() =>
            {
                OnTransferUpdated(notification.Session, notification.TransferProgress.FileId);
            });
        }

        public Task Handle(FileShareFinishedEvent notification, CancellationToken cancellationToken)
        {
            if (notification.Session is null)
            {
                return HandleTransferEvent(() =>
                {
                    OnTransferDeleted(notification.TransferFinished.TransferId, notification.TransferFinished.AdditionalEventData.FileId);
                });
            }

            return HandleTransferEvent(() =>
            {
                OnTransferUpdated(notification.Session, notification.TransferFinished.AdditionalEventData.FileId);
            });
        }

        public Task Handle(FileSharePausedEvent notification, CancellationToken cancellationToken)
        {
            return HandleTransferEvent(() => OnTransferUpdated(notification.Session, notification.TransferPaused.FileId));
        }

        public Task Handle(FileShareRemovedEvent notification, CancellationToken cancellationToken)
        {
            return HandleTransferEvent(() => OnTransferDeleted(notification.SessionId, notification.FileId));
        }

        private void RefreshTransfers()
        {
            if (!IsActive && !IsParentActive)
            {
                return;
            }

            try
            {
                var devices = _devices.Where(d => !string.IsNullOrEmpty(d.DeviceIp)).ToDictionary(x => x.DeviceIp);
                var sessions = _transfersEntities.GetAllSessions()
                    .Where(x => devices.ContainsKey(x.Peer))
                    .ToArray();
                Data.Source.MergeFrom(
                    sessions,
                    new MergeSettings<TransferableItemModel, Session, Guid>(
                        item => item.SessionId,
                        item => item.SessionId,
                        x => x.ToTransfers(devices[x.Peer]),
                        (x, y) => y.Update(x))
                    {
                        RemoveExisting = (source, target) => source.Root.FindChild(target.FileId) is null
                    });
            }
            catch (Exception e)
            {
                _logger.LogError(e, "FileSharing transfers refresh failed");
            }
        }

        private void OnTransferAdded(Session session)
        {
            var devices = _devices.Where(d => !string.IsNullOrEmpty(d.DeviceIp)).ToDictionary(x => x.DeviceIp);
            var transfers = session.ToTransfers(devices[session.Peer]);
            Data.Source.AddRange(transfers);
        }

        private void OnTransferUpdated(Session session, string fileId)
        {
            var transfers = Data.Source
                .Where(x => (x.SessionId == session.SessionId) &&
                            (string.IsNullOrEmpty(fileId) ||
                            (x.FileId == fileId) ||
                            (x.ItemType != ItemType.File)))
                .ToArray();

            foreach (var transfer in transfers)
            {
                if (session.Root.FindChild(transfer.FileId) is null)
                {
                    Data.Source.Remove(transfer);
                    continue;
                }

                transfer.Update(session);
            }
        }

        private void OnTransferDeleted(Guid sessionId, string? fileId)
        {
            var transfers = Data.Source.Where(x => x.SessionId == sessionId).ToArray();
            if (!string.IsNullOrEmpty(fileId))
            {
                foreach (var transfer in transfers)
                {
                    transfer.Remove(fileId);
                }
            }

            var removed = transfers
                .Where(x => string.IsNullOrEmpty(fileId) || x.FileId == fileId || (x.ItemType != ItemType.File && x.Children.IsNullOrEmpty()))
                .ToArray();
            Data.Source.RemoveRange(removed);
        }

        private Task HandleTransferEvent(Action action)
        {
            int GetInSessionsCount()
            {
                return Data.FirstOrDefault(x => x.Key is { Type: TransferGroupType.Incoming })?.Count ?? 0;
            }

            if (!IsActive && !IsParentActive)
            {
                return Task.CompletedTask;
            }

            try
            {
                var previousInSessionsCount = GetInSessionsCount();
                action.Invoke();
                var newInSessionsCount = GetInSessionsCount();
                var hasLessInSessions = newInSessionsCount < previousInSessionsCount;
                if (hasLessInSessions)
                {
                    ExpandFirstExpandableGroup(true);
                }
            }
            catch (Exception e)
            {
                _logger.LogError(e, "FileSharing transfer update failed");
            }

            return Task.CompletedTask;
        }

        private void ExpandFirstExpandableGroup(bool keepOtherGroupsStates)
        {
            Data
                .SkipWhile(x => !x.Key.IsExpandable)
                .ForEach((x, i) => x.Key.IsExpanded = i == 0 || keepOtherGroupsStates && x.Key.IsExpanded);
        }

        private void Reset()
        {
            try
            {
                _transferGroupHelper.Reset();
                Data.Refresh();
            }
            catch (Exception e)
            {
                _logger.LogError(e, "FileSharing reset failed");
            }
        }

        public async Task DeleteTransfer(TransferableItemModel item)
        {
            _logger.LogUserJourneyEvent("ItemClearFromListClicked");
            await _melranexDrop.RemoveTransferFile(item.SessionId, item.FileId);
        }

        public void OpenTransferLocation(TransferableItemModel item)
        {
            _logger.LogUserJourneyEvent("ItemOpenFileLocationClicked");
            _eventFacade
                .Publish(new OpenFileLocationEvent(item.SessionId.ToString(), item.FileId))
                .SafeIgnore(_logger);
        }

        public async Task CancelTransfer(TransferableItemModel item)
        {
            _logger.LogUserJourneyEvent("ItemCancelTransferClicked");
            if (item.FileId.IsNullOrEmpty())
            {
                await _melranexDrop.CancelTransfer(item.SessionId);
            }
            else
            {
                await _melranexDrop.CancelFile(item.SessionId, item.FileId);
            }
        }

        public void ReviewTransfers(IReadOnlyObservableGroup<ITransferGroup, TransferableItemModel> group)
        {
            _logger.LogUserJourneyEvent("FileSharingReviewTransfer");
            if (group.Key is not DeviceIncomingTransferGroup incomingTransfersGroup)
            {
                return;
            }

            _eventFacade
                .Publish(new AnalyticsEvent(UIAnalyticItemType.Button, "review", "all_transfers"))
                .SafeIgnore(_logger);

            var device = incomingTransfersGroup.Device;
            _eventFacade.Publish(new FileSharingPreviewFiles(device.DeviceIp, device.DeviceDisplayName)).SafeIgnore(_logger);
        }

        public async Task AcceptTransfers(IReadOnlyObservableGroup<ITransferGroup, TransferableItemModel> group)
        {
            _logger.LogUserJourneyEvent("FileSharingAcceptTransfer");
            if (group.Count > 1)
            {
                _eventFacade
                    .Publish(new AnalyticsEvent(UIAnalyticItemType.Button, "accept_all", "all_transfers"))
                    .SafeIgnore(_logger);
            }
            else
            {
                _eventFacade
                    .Publish(new AnalyticsEvent(UIAnalyticItemType.Button, "accept", "all_transfers"))
                    .SafeIgnore(_logger);
            }

            var sessions = group
                .SelectMany(x => x.GetLeafsOf(item => item.Children))
                .GroupBy(x => x.SessionId)
                .Select(x => new AcceptTransferInfo(x.Key, x.Select(f => f.FileId).ToArray()))
                .ToArray();
            await _melranexDrop.AcceptTransfers(sessions);
        }

        public async Task DeclineTransfers(IReadOnlyObservableGroup<ITransferGroup, TransferableItemModel> group)
        {
            _logger.LogUserJourneyEvent("FileSharingDeclineTransfer");
            _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.Button, "decline", "all_transfers")).SafeIgnore(_logger);
            var sessionIds = group.Select(x => x.SessionId).Distinct().ToArray();
            await _melranexDrop.DeclineTransfers(sessionIds);
        }
    }
}
