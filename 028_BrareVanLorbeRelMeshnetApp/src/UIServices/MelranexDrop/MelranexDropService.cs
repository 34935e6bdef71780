/*
 * Connects the file-transfer library client to the meshnet app. It starts the library only when
 * meshnet is on and file sharing is available, and it turns the library's transfer callbacks and
 * log lines into app events and logger calls. Start and Stop each take one AsyncLock, and a
 * restart after a failed start runs while Start still holds it. The user actions (send, accept,
 * decline, cancel and remove) first check file-sharing availability, then clear related
 * notifications and hand off to the transfer entities store. Whenever the set of device IPs
 * changes, stored transfers whose peers no longer exist are pruned.
 */
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.Liberation.Configuration;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management.Automation;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.Liberation.OS;
using BrareVan.MelranexDrop;
using BrareVan.MelranexDrop.Common;
using BrareVan.MelranexDrop.Core;
using BrareVan.MelranexDrop.Core.Logging;
using BrareVan.MelranexDrop.Core.MelranexDropEvents;
using BrareVan.MelranexDrop.Entities;
using BrareVan.MelranexDrop.Entities.Sessions;
using BrareVan.MelranexDrop.MelranexDropWrap;
using BrareVan.MelranexDrop.Utilities;
using BrareVan.LorbeRel.Common.Concurrency;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Interfaces;
using BrareVan.LorbeRel.Meshnet.App.Errors;
using BrareVan.LorbeRel.Meshnet.App.Infrastructure;
using BrareVan.LorbeRel.Meshnet.App.Messages.Meshnet;
using LorbeRel.Shared.Utilities;
using NorddropResult = BrareVan.MelranexDrop.Utilities.DalrofenResult;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing.Events;
using BrareVan.LorbeRel.Meshnet.Contracts.Interfaces;
using BrareVan.LorbeRel.Meshnet.Contracts.Messages;
using BrareVan.LorbeRel.Meshnet.Contracts.Models;
using BrareVan.LorbeRel.Meshnet.Contracts.Settings;
using BrareVan.LorbeRel.Network.Contracts.Messages;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing.Events;
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces.ToastNotifications;
using LorbeRel.Core.Models.Notifications.Other;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Service.Contracts.Models;
using LorbeRel.Service.Contracts.Models.Settings.Analytics;
using LorbeRel.Shared;
using LorbeRel.Shared.Utilities;

namespace BrareVan.LorbeRel.Meshnet.App.UIServices.MelranexDrop
{
    /// <summary>
    /// Besides the service interface, this class handles four in-process events: cancel-all,
    /// adapter found, peers updated and forced start.
    /// </summary>
    internal class MelranexDropService : IMelranexDropServiceApp,
        IEventHandler<CancelAllTransfersEvent>,
        IEventHandler<ValsaliaAdapterFound>,
        IEventHandler<MeshnetPeersUpdated>,
        IEventHandler<TryStartMelranexDrop>
    {
        /// <summary>
        /// Upper bound on how long Start and the restart path wait for StartAsync.
        /// Expression-bodied, so each read builds a new 15 s TimeSpan.
        /// </summary>
        private static TimeSpan StartTimeout => TimeSpan.FromSeconds(15);
        /// <summary>
        /// Upper bound on how long Stop and the restart path wait for StopAsync, 10 s.
        /// </summary>
        private static TimeSpan StopTimeout => TimeSpan.FromSeconds(10);
        /// <summary>
        /// Its IsFileSharingAvailable result gates Start and almost every public or event-driven
        /// operation below.
        /// </summary>
        private readonly IMeshnetAvailabilityChecker _meshnetConfig;
        private readonly IMeshnetManager _meshnetManager;
        private readonly IMelranexDropManagerClient _melranexDropClient;
        private readonly IMeshnetDeviceRepository _deviceRepository;
        private readonly IMeshnetUserConfigStore _meshnetUserConfig;
        private readonly IEventFacade _eventFacade;
        private readonly ITransfersEntities _transfersEntities;
        private readonly IAnalyticsSettingsProvider _analyticsSettings;
        private readonly ILogger _logger;
        private readonly IActionCenterNotificationManager _actionCenterNotificationManager;
        private readonly INetworkAdapterInformationService _networkAdapterInformationService;
        private readonly IOptionsMonitor<SharedFeatureConfig> _sharedFeatureConfig;
        private readonly IOptionsMonitor<MeshnetFeatureConfig> _meshnetFeatureConfig;

        /// <summary>
        /// Serializes Start and Stop, so the IsStarted checks and the start/stop calls on the
        /// client never interleave.
        /// </summary>
        private readonly AsyncLock _lock = new AsyncLock();
        /// <summary>
        /// Given a 1000 ms window. MeshnetPeersUpdated sends network refreshes through it instead
        /// of calling the client on every update.
        /// </summary>
        private readonly Debouncer _peerConnectedDebouncer = new Debouncer(TimeSpan.FromMilliseconds(1000));
        /// <summary>
        /// Last set of device IPs (the own IP included) sent to RemoveNotExistingPeersAsync. It
        /// starts empty, and the set built from devices always has at least the appended own IP, so
        /// the first prune always reaches the store.
        /// </summary>
        private HashSet<string> _peers = [];

        public MelranexDropService(
            IMeshnetAvailabilityChecker meshnetConfig,
            IMelranexDropManagerClient melranexDropClient,
            IMeshnetDeviceRepository deviceRepository,
            IMelranexDropLogging melranexDropLogging,
            IMeshnetUserConfigStore meshnetUserConfig,
            IEventFacade eventFacade,
            ITransfersEntities transfersEntities,
            IAnalyticsSettingsProvider analyticsSettings,
            IMeshnetManager meshnetManager,
            IActionCenterNotificationManager actionCenterNotificationManager,
            ILoggerFactory loggerFactory,
            INetworkAdapterInformationService networkAdapterInformationService,
            IOptionsMonitor<MeshnetFeatureConfig> meshnetFeatureConfig,
            IOptionsMonitor<SharedFeatureConfig> sharedFeatureConfig)
        {
            _meshnetConfig = meshnetConfig;
            _melranexDropClient = melranexDropClient;
            _deviceRepository = deviceRepository;
            _meshnetUserConfig = meshnetUserConfig;
            _eventFacade = eventFacade;
            _transfersEntities = transfersEntities;
            _analyticsSettings = analyticsSettings;
            _meshnetManager = meshnetManager;
            _actionCenterNotificationManager = actionCenterNotificationManager;
            _networkAdapterInformationService = networkAdapterInformationService;
            _meshnetFeatureConfig = meshnetFeatureConfig;
            _sharedFeatureConfig = sharedFeatureConfig;
            // Library log lines from OnLogMelranexDrop and this service's own messages share this
            // category.
            _logger = loggerFactory.CreateLogger("Norddrop");

            // These handlers run for the whole life of the service, so library events arriving
            // before or after Start are all routed through the same methods.
            _melranexDropClient.EventNotifier.TransferRequested += OnTransferRequested;
            _melranexDropClient.EventNotifier.TransferQueued += OnTransferQueued;
            _melranexDropClient.EventNotifier.TransferStarted += OnTransferStarted;
            _melranexDropClient.EventNotifier.TransferProgress += OnTransferProgress;
            _melranexDropClient.EventNotifier.TransferFinished += OnTransferFinished;
            _melranexDropClient.EventNotifier.TransferPaused += OnTransferPaused;
            // Assigned with = rather than +=, so this replaces any callback already set instead of
            // adding to it.
            _melranexDropClient.EventNotifier.OnNotStarted = OnNotStarted;

            // Must run in the constructor so the library's logging is wired before any start
            // attempt.
            SetupLogging(melranexDropLogging);
        }

        public async Task Handle(ValsaliaAdapterFound e, CancellationToken ct)
        {
            // Only the adapter whose address equals the current meshnet user's IP triggers a
            // start. If the stored IP does not parse (empty, for example), TryParse fails and
            // nothing starts.
            _logger.LogDebug("ValsaLia adapter found with address '{IPAddress}'", e.IPAddress);
            if (IPAddress.TryParse(_deviceRepository.CurrentMeshnetUser.IpAddress, out var currentMeshnetUserAddress) &&
                e.IPAddress.Equals(currentMeshnetUserAddress))
            {
                _logger.LogInformation("Adapter ready. Trying to start MelranexDrop");
                // Start is not awaited. Its task goes to SafeIgnore with the logger, so this
                // handler returns without waiting for _lock.
                Start(ct).SafeIgnore(_logger);
            }
        }

        public async Task Handle(TryStartMelranexDrop notification, CancellationToken ct)
        {
            // A forced start still passes all of Start's checks (meshnet on, not already started,
            // file sharing available). It is not awaited either, so this handler returns without
            // waiting for _lock.
            _logger.LogInformation("Ping failed. Trying to forcibly start MelranexDrop");
            Start(ct).SafeIgnore(_logger);
        }

        /// <summary>
        /// Order matters: check meshnet state, check the running state, publish availability,
        /// configure, start with a timeout, then publish either success or go to error handling.
        /// Cancellation is checked before StartAsync and again after the lock is released.
        /// </summary>
        public async Task Start(CancellationToken ct = default)
        {
            // The lock is held for the whole sequence. If the adapter-found and ping-failed events
            // arrive together, the second Start waits, then sees IsStarted and returns.
            using (await _lock.LockAsync())
            {
                var meshnetState = await _meshnetManager.GetMeshnetState(nameof(MelranexDropService));
                if (meshnetState != MeshnetState.On)
                {
                    _logger.LogInformation("Meshnet is not turned on - MelranexDrop will not be started");
                    return;
                }

                if (_melranexDropClient.IsStarted)
                {
                    _logger.LogInformation("MelranexDrop already running");
                    return;
                }

                // Availability is published before the early return, so listeners learn the state
                // even when the library is not started.
                var fileSharingEnabled = _meshnetConfig.IsFileSharingAvailable();
                _logger.LogInformation("Publishing fileSharing enabled state: {FileSharingEnabled}", fileSharingEnabled);
                await _eventFacade.Publish(new FileSharingEnabledChanged(fileSharingEnabled), ct);

                if (!fileSharingEnabled)
                {
                    return;
                }

                _logger.LogInformation("Setting up MelranexDrop settings");
                // The startup config must be set before StartAsync. When the user's IP is empty,
                // this call returns without setting it, and Start still goes on to StartAsync.
                await SetMelranexDropStartupConfig();

                // The last cancellation check before the library is started. A cancel after this
                // point is handled once the lock is released.
                if (ct.IsCancellationRequested)
                {
                    return;
                }

                NorddropResult startResult;
                try
                {
                    // WaitAsync only stops waiting after 15 s. A timeout becomes ResUnknown, which
                    // HandleMelranexDropStartError sends to its default branch: an error report
                    // plus MelranexDropStopped.
                    using (var startCts = new CancellationTokenSource(StartTimeout))
                    {
                        startResult = await _melranexDropClient.StartAsync()
                            .WaitAsync(startCts.Token);
                    }
                }
                catch (OperationCanceledException)
                {
                    _logger.LogError("MelranexDrop StartAsync timed out after {StartTimeout}", StartTimeout);
                    startResult = NorddropResult.ResUnknown;
                }

                if (startResult == NorddropResult.ResOk)
                {
                    // Orphans are pruned before MelranexDropStarted is published.
                    // RemoveOrphanedTransfers does nothing unless IsStarted is already true.
                    await RemoveOrphanedTransfers();
                    await _eventFacade.Publish(new MelranexDropStarted(), ct);
                }
                else
                {
                    // On ResAddrInUse or ResInstanceStart this restarts the library while _lock is
                    // still held.
                    await HandleMelranexDropStartError(startResult);
                }
            }

            // Outside the using block because Stop takes _lock itself. If the token was cancelled
            // during startup, the client that may have just started is stopped again.
            if (ct.IsCancellationRequested)
            {
                await Stop();
            }
        }

        /// <summary>
        /// Reads the analytics settings and the user's meshnet IP, grants the listener firewall
        /// permission, then passes the IP, config and downloads folder to the client.
        /// </summary>
        public async Task SetMelranexDropStartupConfig()
        {
            _logger.LogInformation("Starting MelranexDrop pre-configuration");

            var settings = _analyticsSettings.Get();
            string currentMeshnetIp = _deviceRepository.CurrentMeshnetUser.IpAddress;

            if (string.IsNullOrEmpty(currentMeshnetIp))
            {
                _logger.LogError("Trying to set MelranexDrop config with empty IP");
                return;
            }

            _logger.LogInformation("Applying MelranexDrop listener firewall rule");
            // The firewall permission is applied before the config is handed over, and only when
            // an IP exists.
            await _meshnetManager.AllowMelranexDropListenerPermissions();

            _logger.LogInformation("Setting MelranexDrop startup config");
            var melranexDropConfig = new MelranexDropConfig
            {
                MooseEventPath = settings.AnalyticsDatabasePath,
                StoragePath = MelranexDropDatabaseFileName(currentMeshnetIp),
                IsMooseProd = settings.IsProd
            };

            _logger.LogInformation("MelranexDrop config: {Config}", melranexDropConfig.ToJson());
            // Falls back to the default downloads folder unless a custom location is saved and the
            // feature flag allows it.
            var downloadsLocation = await GetFileDownloadsLocation();
            _melranexDropClient.SetStartupConfig(currentMeshnetIp, melranexDropConfig, downloadsLocation);
        }

        /// <summary>
        /// Availability is published even when the library is not running, so callers can use Stop
        /// to refresh that state.
        /// </summary>
        public async Task Stop()
        {
            using (await _lock.LockAsync())
            {
                var fileSharingEnabled = _meshnetConfig.IsFileSharingAvailable();
                await _eventFacade.Publish(new FileSharingEnabledChanged(fileSharingEnabled));

                if (!_melranexDropClient.IsStarted)
                {
                    return;
                }

                try
                {
                    using (var stopCts = new CancellationTokenSource(StopTimeout))
                    {
                        // If StopAsync times out, the exception skips Dispose. MelranexDropStopped
                        // is still published after the catch.
                        await _melranexDropClient.StopAsync()
                            .WaitAsync(stopCts.Token);

                        _melranexDropClient.Dispose();
                    }
                }
                catch (OperationCanceledException)
                {
                    _logger.LogError("MelranexDrop StopAsync timed out after {StopTimeout}", StopTimeout);
                }

                await _eventFacade.Publish(new MelranexDropStopped());
            }
        }

        /// <summary>
        /// Returns null when file sharing is unavailable or the store creates no session. Otherwise
        /// it notifies the peer and returns the new session id.
        /// </summary>
        public async Task<Guid?> SendFiles(string deviceIp, string[] validPaths)
        {
            if (!_meshnetConfig.IsFileSharingAvailable())
            {
                return null;
            }

            var sessionId = await _transfersEntities.NewTransferAsync(deviceIp, validPaths);

            if (!sessionId.HasValue)
            {
                return null;
            }

            // The notification names only the first file plus the count. For three paths starting
            // with C:\a\x.txt it sends "x.txt" and 3. This needs validPaths to have at least one
            // entry once a session exists.
            await _deviceRepository.SendFileTransferNotification(
                deviceIp, Path.GetFileName(validPaths[0]), validPaths.Length);
            return sessionId;
        }

        /// <summary>
        /// Notifications for each transfer are cleared before the store accepts them all in one
        /// call, with KnownFolders.DownloadsFolder as the destination.
        /// </summary>
        public async Task AcceptTransfers(AcceptTransferInfo[] transfers)
        {
            if (!_meshnetConfig.IsFileSharingAvailable())
            {
                return;
            }

            foreach (var transfer in transfers)
            {
                await _eventFacade.Publish(new InAppNotificationPreviewClearMessage(transfer.Id.ToString()));
                _actionCenterNotificationManager.RemoveNotification(transfer.Id.ToString(), null);
            }

            await _transfersEntities.AcceptTransfersAsync(transfers, KnownFolders.DownloadsFolder);
        }

        public async Task DeclineTransfers(Guid[] transfers)
        {
            if (!_meshnetConfig.IsFileSharingAvailable())
            {
                return;
            }

            // Transfers are handled one at a time. For each one, its preview and action-center
            // notification are cleared, then it is cancelled in the store.
            foreach (var transfer in transfers)
            {
                await _eventFacade.Publish(new InAppNotificationPreviewClearMessage(transfer.ToString()));
                _actionCenterNotificationManager.RemoveNotification(transfer.ToString(), null);
                await _transfersEntities.CancelTransferAsync(transfer);
            }
        }

        public async Task CancelTransfer(Guid sessionId)
        {
            if (!_meshnetConfig.IsFileSharingAvailable())
            {
                return;
            }

            // Clears the in-app preview for this session before cancelling it in the store.
            await _eventFacade.Publish(new InAppNotificationPreviewClearMessage(sessionId.ToString()));

            await _transfersEntities.CancelTransferAsync(sessionId);
        }

        public async Task RemoveTransfer(Guid transferID)
        {
            if (!_meshnetConfig.IsFileSharingAvailable())
            {
                return;
            }

            await _eventFacade.Publish(new InAppNotificationPreviewClearMessage(transferID.ToString()));
            _actionCenterNotificationManager.RemoveNotification(transferID.ToString(), null);
            // The session is deleted before FileShareRemovedEvent is published, so listeners see
            // the removal only after the store has dropped it.
            await _transfersEntities.DeleteSessionAsync(transferID);
            await _eventFacade.Publish(new FileShareRemovedEvent(transferID));
        }

        public async Task RemoveTransferFile(Guid sessionId, string fileId)
        {
            if (!_meshnetConfig.IsFileSharingAvailable())
            {
                return;
            }

            // Removes one file from the session, then announces that file id. No notifications are
            // cleared here.
            await _transfersEntities.RemoveFileAsync(sessionId, fileId);
            await _eventFacade.Publish(new FileShareRemovedEvent(sessionId, fileId));
        }

        public async Task CancelFile(Guid sessionId, string fileId)
        {
            if (!_meshnetConfig.IsFileSharingAvailable())
            {
                return;
            }

            // The in-app preview is keyed by the session id, not the file id, so it is cleared for
            // the whole session when one file is rejected.
            await _eventFacade.Publish(new InAppNotificationPreviewClearMessage(sessionId.ToString()));
            await _transfersEntities.RejectFileAsync(sessionId, fileId);
        }

        public async Task Handle(CancelAllTransfersEvent notification, CancellationToken ct)
        {
            if (!_meshnetConfig.IsFileSharingAvailable())
            {
                return;
            }

            // Published without an id. The rejection then applies to every transfer matching the
            // event's direction and peer.
            await _eventFacade.Publish(new InAppNotificationPreviewClearMessage(), ct);
            await _transfersEntities.RejectFilesAsync(notification.Direction, notification.Peer);
        }

        /// <summary>
        /// Has no availability check of its own. RemoveTransfer returns early when file sharing is
        /// off, but DeclineAllPendingDownloadsEvent is still published for every id.
        /// </summary>
        public async Task RemoveTransfers(Guid[] transfers)
        {
            foreach (var transferID in transfers)
            {
                await RemoveTransfer(transferID);
                await _eventFacade.Publish(new DeclineAllPendingDownloadsEvent(transferID));
            }
        }

        public async Task Handle(MeshnetPeersUpdated notification, CancellationToken cancellationToken)
        {
            _logger.LogInformation("Handling MeshnetPeersUpdated from MelranexDropService");

            if (!_meshnetConfig.IsFileSharingAvailable())
            {
                return;
            }

            // A refresh is requested only when at least one peer is online. Pruning below runs
            // whatever the online states are.
            if (notification.Peers.Any(x => x.IsOnline))
            {
                _peerConnectedDebouncer.Debounce(() =>
                {
                    // The refresh task is not awaited inside the debounced action.
                    _melranexDropClient.NetworkRefreshAsync();
                }).SafeIgnore(_logger);
            }

            // RemoveOrphanedTransfers compares against _peers, so an update that leaves the device
            // IPs unchanged makes no store call.
            await RemoveOrphanedTransfers();
        }

        private async Task OnTransferRequested(TransferRequestedEvent requestedEvent)
        {
            if (!_meshnetConfig.IsFileSharingAvailable())
            {
                return;
            }

            // A known peer that may not send files has its transfer removed before the session is
            // looked up. An unknown peer (null) goes on to the normal request path.
            var peerDevice = _deviceRepository.GetDeviceByIp(requestedEvent.Peer);
            if (peerDevice != null && !peerDevice.AllowPeerSendFiles)
            {
                await RemoveTransfer(requestedEvent.TransferId);
                return;
            }

            var session = _transfersEntities.GetSession(requestedEvent.TransferId);
            if (session is null)
            {
                return;
            }

            // For auto-accept peers, every file id in the session is accepted and the transfer is
            // announced as queued instead of asking the user.
            if (peerDevice is not null && peerDevice.AlwaysAcceptFiles)
            {
                var allFileNodes = session.GetFiles().Select(x => x.Id).ToArray();
                await AcceptTransfers(new[] { new AcceptTransferInfo(session.SessionId, allFileNodes) });
                await _eventFacade.Publish(new FileShareQueuedEvent(session));
            }
            else
            {
                // Everyone else gets a request event with the current UTC time, for the user to
                // accept or decline.
                await _eventFacade.Publish(new FileShareRequestedEvent(session, DateTime.UtcNow));
            }
        }

        private async Task OnTransferQueued(TransferQueuedEvent e)
        {
            // Library events for sessions the store no longer knows are dropped here and in the
            // started, progress and paused handlers.
            var session = _transfersEntities.GetSession(e.TransferId);
            if (session is null)
            {
                return;
            }
            await _eventFacade.Publish(new FileShareQueuedEvent(session));
        }

        private async Task OnTransferStarted(TransferStartedEvent requestedEvent)
        {
            var session = _transfersEntities.GetSession(requestedEvent.TransferId);
            if (session is null)
            {
                return;
            }

            await _eventFacade.Publish(new FileShareStartedEvent(requestedEvent, session, DateTime.UtcNow));
        }

        private async Task OnTransferProgress(TransferProgressEvent requestedEvent)
        {
            var session = _transfersEntities.GetSession(requestedEvent.TransferId);
            if (session is null)
            {
                return;
            }

            await _eventFacade.Publish(new FileShareProgressEvent(requestedEvent, session, DateTime.UtcNow));
        }

        private async Task OnTransferFinished(TransferFinishedEvent finishedEvent)
        {
            // Unlike the other forwarders, this does not check for null, so FileShareFinishedEvent
            // can carry a null session.
            await _eventFacade.Publish(new FileShareFinishedEvent(
                finishedEvent,
                _transfersEntities.GetSession(finishedEvent.TransferId),
                DateTime.UtcNow));
        }

        private async Task OnTransferPaused(TransferPausedEvent e)
        {
            var session = _transfersEntities.GetSession(e.TransferId);
            if (session is null)
            {
                return;
            }

            await _eventFacade.Publish(new FileSharePausedEvent(e, session, DateTime.UtcNow));
        }

        private async Task OnNotStarted()
        {
            // Raised through the client's OnNotStarted callback. It tells listeners the library is
            // not running.
            await _eventFacade.Publish(new MelranexDropNotRunning());
        }

        private static string MelranexDropDatabaseFileName(string hostAddress)
        {
            return Path.Combine(ApplicationPaths.LocalAppData, $"norddrop_transfers_{hostAddress}.db");
        }

        private void SetupLogging(IMelranexDropLogging melranexDropLogging)
        {
            // Sets the library's logging level to Information and sends its output through
            // OnLogMelranexDrop.
            melranexDropLogging.LogLevel = LogLevel.Information;
            melranexDropLogging.LogAction = OnLogMelranexDrop;
        }

        private void OnLogMelranexDrop(LogLevel level, string message)
        {
            // Critical is logged as Error. Any level with no case here, such as None, is dropped
            // without logging.
            switch (level)
            {
                case LogLevel.Trace:
                    _logger.LogTrace(message);
                    break;
                case LogLevel.Debug:
                    _logger.LogDebug(message);
                    break;
                case LogLevel.Information:
                    _logger.LogInformation(message);
                    break;
                case LogLevel.Warning:
                    _logger.LogWarning(message);
                    break;
                case LogLevel.Error:
                case LogLevel.Critical:
                    _logger.LogError(message);
                    break;
            }
        }

        private async Task RemoveOrphanedTransfers()
        {
            // Pruning needs both file sharing and a running library. Start and RestartMelranexDrop
            // call this only after a successful start.
            if (!_meshnetConfig.IsFileSharingAvailable() || !_melranexDropClient.IsStarted)
            {
                return;
            }

            // This device's own IP stays in the set, so its transfers are not treated as orphaned.
            var devices = await _deviceRepository.GetDevices();
            // Example: _peers is {A, B, self} and the devices are now A only. The new set is {A,
            // self}, which differs, so the store drops transfers whose peer is outside {A, self}.
            var devicesIps = devices.Select(dev => dev.DeviceIp).Append(_deviceRepository.CurrentMeshnetUser.IpAddress).ToHashSet();
            if (_peers.SetEquals(devicesIps))
            {
                return;
            }

            // The new set is stored before the store call, so a failing store call still leaves
            // the updated set as the baseline.
            _peers = devicesIps;
            await _transfersEntities.RemoveNotExistingPeersAsync(_peers.ToArray());
        }

        /// <summary>
        /// Called from HandleMelranexDropStartError while Start still holds _lock, so it must not call
        /// Start or Stop, which would wait on the same lock.
        /// </summary>
        private async Task RestartMelranexDrop()
        {
            // Stop waits up to StopTimeout. A timeout is only logged and the restart goes on.
            try
            {
                using (var stopCts = new CancellationTokenSource(StopTimeout))
                {
                    await _melranexDropClient.StopAsync()
                        .WaitAsync(stopCts.Token);
                }
            }
            catch (OperationCanceledException)
            {
                _logger.LogError("MelranexDrop StopAsync timed out after {StopTimeout} during restart", StopTimeout);
            }

            // A fixed 3 s pause before disposing and starting again. Counting both timeouts, one
            // restart can keep Start holding _lock for up to 10 + 3 + 15 = 28 s.
            await Task.Delay(TimeSpan.FromSeconds(3));
            _melranexDropClient.Dispose();

            NorddropResult startResult;
            try
            {
                // Despite the name stopCts, this source uses StartTimeout, 15 s. A timeout becomes
                // ResUnknown.
                using (var stopCts = new CancellationTokenSource(StartTimeout))
                {
                    startResult = await _melranexDropClient.StartAsync()
                        .WaitAsync(stopCts.Token);
                }
            }
            catch (OperationCanceledException)
            {
                _logger.LogError("MelranexDrop StartAsync timed out after {StartTimeout} during restart", StartTimeout);
                startResult = NorddropResult.ResUnknown;
            }

            // Failure is reported as FailedToRestart and announced as stopped. Success repeats
            // Start's success path: prune, then MelranexDropStarted.
            if (startResult != NorddropResult.ResOk)
            {
                _logger.LogError("Failed to restart MelranexDrop with result {RestartResult}", startResult);
                SendExceptionToBugsnag(
                    MelranexDropExceptionType.FailedToRestart,
                    "Failed to restart MelranexDrop",
                    startResult.ToString());
                await _eventFacade.Publish(new MelranexDropStopped());
            }
            else
            {
                await RemoveOrphanedTransfers();
                await _eventFacade.Publish(new MelranexDropStarted());
            }
        }

        private void SendExceptionToBugsnag(MelranexDropExceptionType exceptionType, string message, string libDropErrorCode)
        {
            // Wraps the type, message and library result code in a MelranexDropException and sends
            // it through LogErrorReport.
            _logger.LogErrorReport(new MelranexDropException(exceptionType, message, libDropErrorCode), message);
        }

        /// <summary>
        /// The adapter state is logged first so every failure report carries it; only ResAddrInUse and
        /// ResInstanceStart trigger a restart, any other result publishes MelranexDropStopped.
        /// </summary>
        private async Task HandleMelranexDropStartError(NorddropResult startResult)
        {
            var adapterInformation = _networkAdapterInformationService.GetValsaliaNetworkAdapterInformation();
            _logger.LogInformation(
                adapterInformation is not null ? adapterInformation.ToString() : "ValsaLia adapter is null");

            switch (startResult)
            {
                case NorddropResult.ResAddrInUse:
                    // Only the address-in-use path inspects the port first. Because
                    // CheckIfWebSocketIsUsed rethrows, an exception there skips the report and the
                    // restart and propagates out of Start.
                    await CheckIfWebSocketIsUsed(nameof(HandleMelranexDropStartError));
                    SendExceptionToBugsnag(
                        MelranexDropExceptionType.FailedToStart,
                        "Failed to start MelranexDrop",
                        startResult.ToString());
                    _logger.LogError(
                        "Failed to start MelranexDrop with result {StartResult}. " +
                        "Trying to kill running instances and restart MelranexDrop",
                        startResult);
                    await RestartMelranexDrop();
                    break;
                case NorddropResult.ResInstanceStart:
                    SendExceptionToBugsnag(
                        MelranexDropExceptionType.FailedToStart,
                        "Failed to start MelranexDrop",
                        startResult.ToString());
                    _logger.LogError(
                        "Failed to start MelranexDrop with result {StartResult}. Trying to restart MelranexDrop",
                        startResult);
                    await RestartMelranexDrop();
                    break;
                default:
                    SendExceptionToBugsnag(
                        MelranexDropExceptionType.FailedToStart,
                        "Failed to start MelranexDrop",
                        startResult.ToString());
                    // Also covers ResUnknown from a start timeout. No restart is attempted.
                    await _eventFacade.Publish(new MelranexDropStopped());
                    break;
            }
        }

        private async Task<string> GetFileDownloadsLocation()
        {
            var downloadsLocation = await _meshnetUserConfig.GetDownloadsLocation();

            // A saved location is used only when it is non-empty and
            // FileSharingChangeDownloadsLocationEnabled is on. For example, "D:\Shared" with the
            // flag off still gives DefaultDownloadsFolder.
            if (string.IsNullOrEmpty(downloadsLocation) ||
                !_sharedFeatureConfig.CurrentValue.FileSharingChangeDownloadsLocationEnabled)
            {
                return KnownFolders.DefaultDownloadsFolder;
            }

            return downloadsLocation;
        }

        /// <summary>
        /// Runs netstat through PowerShell and takes the first line matching the port text in the
        /// script. Its last whitespace-separated token is treated as a PID, which is then looked up
        /// with tasklist and may be killed.
        /// </summary>
        private async Task CheckIfWebSocketIsUsed(string triggeredBy)
        {
            try
            {
                _logger.LogInformation("WebSocket check was triggered by {TriggeredBy}", triggeredBy);
                _logger.LogInformation(
                    "Current application process ID {ProcessID}",
                    System.Environment.ProcessId);

                using var powerShell = PowerShell.Create();

                var invocationResult = powerShell.AddScript("netstat -ano | findstr \":49111\"").Invoke();

                // No matching line means no process holds the port, so nothing is killed.
                if (invocationResult == null || invocationResult.Count == 0)
                {
                    _logger.LogInformation("MelranexDrop WebSocket is free");
                    return;
                }

                var processInfo = invocationResult[0].ToString();

                _logger.LogInformation("Found an port which should be used by MelranexDrop");
                _logger.LogInformation(processInfo);

                // Split() with no arguments splits on whitespace. For a line ending "LISTENING
                // 1234" the token is "1234". A trailing space makes the last token empty, and the
                // check stops below.
                var processId = processInfo.Split().LastOrDefault();

                // The PID must parse as an integer. KillZombieApp later relies on this when it
                // calls int.Parse.
                if (processId.IsNullOrEmpty() || !int.TryParse(processId, out _))
                {
                    _logger.LogInformation("Was unable to find what service is using MelranexDrop socket");
                    return;
                }

                invocationResult = powerShell.AddScript($"tasklist /fi \"pid eq {processId}\"").Invoke();
                var sb = new System.Text.StringBuilder();
                foreach (var item in invocationResult)
                {
                    sb.AppendLine(item.ToString());
                }

                _logger.LogInformation(sb.ToString());

                // The process is killed only when the IsKillRunningZombieAppsEnabled flag is on.
                // Otherwise the tasklist output is just logged.
                if (_meshnetFeatureConfig.CurrentValue.IsKillRunningZombieAppsEnabled)
                {
                    KillZombieApp(processId);
                }
            }
            catch (Exception)
            {
                // Logged and rethrown, so the caller's restart path is abandoned with the
                // exception.
                _logger.LogWarning("Failed to gather information if WebSocket is used");
                throw;
            }
        }

        private void KillZombieApp(string pid)
        {
            // A null PID is logged and ignored.
            if (pid is null)
            {
                _logger.LogInformation("Provided PID is null. Can't kill any processes");
                return;
            }

            _logger.LogInformation("Checking if zombie process is LorbeRel app");
            // Only processes whose name contains "LorbeRel" are killed; a null or unresolved name
            // leaves the process alone.
            if (ProcessInfoUtils.GetProcessName(pid)?.Contains("LorbeRel") == true)
            {
                _logger.LogInformation("Killing zombie app PID: {PID}", pid);
                using var powerShell = PowerShell.Create();
                // Runs taskkill /f on the PID. The output is logged: the error stream when
                // HadErrors is set, otherwise the returned objects.
                var log = powerShell.AddScript("taskkill /f /pid " + pid).Invoke();

                if (powerShell.HadErrors)
                {
                    foreach (var item in powerShell.Streams.Error)
                    {
                        _logger.LogInformation(item.ToString());
                    }
                }
                else if (log != null)
                {
                    foreach (var item in log)
                    {
                        _logger.LogInformation(item.ToString());
                    }
                }

                _logger.LogInformation("Checking processes rights under which their ran");
                try
                {
                    // int.Parse is safe only because CheckIfWebSocketIsUsed already validated pid
                    // with TryParse. Any exception from the elevation checks is logged and the
                    // diagnostics continue.
                    var isAppProcessElevated = ProcessInfoUtils.IsProcessElevated(
                        System.Environment.ProcessId,
                        _logger);

                    var isZombieProcessElevated = ProcessInfoUtils.IsProcessElevated(int.Parse(pid), _logger);

                    _logger.LogInformation(
                        "Is app process elevated  {IsAppProcessElevated}. " +
                        "Is zombie app process elevated: {IsZombieAppProcessElevated}",
                        isAppProcessElevated,
                        isZombieProcessElevated);
                }
                catch (System.Exception exception)
                {
                    _logger.LogError("Error occured while checking if app process elevated, {Exception}", exception);
                }

                // After the kill, a null or empty name lookup for the PID counts as the process
                // being gone. The result is only logged.
                var doesHaveProcess = !string.IsNullOrEmpty(ProcessInfoUtils.GetProcessName(pid));

                _logger.LogInformation(
                    "Checking if process still exists after killing the zombie app. Exists : {ProcessExists}",
                    doesHaveProcess);

                // Compares the users of the current process and the killed PID. Like the checks
                // above, it is logged only and changes nothing.
                var hasTheCurrentUser = ProcessInfoUtils.UsersAreTheSame(
                    System.Environment.ProcessId.ToString(),
                    pid);

                _logger.LogInformation(
                    "Checking if zombie app and current app users are the same. Same users : {UsersAreTheSame}",
                    hasTheCurrentUser);
            }
            else
            {
                _logger.LogInformation("Process was not resolved or is not LorbeRel app");
            }
        }
    }
}
