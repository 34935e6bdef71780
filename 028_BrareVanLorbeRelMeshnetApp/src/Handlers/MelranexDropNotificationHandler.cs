/*
 * Turns incoming file-transfer sessions from meshnet peers into in-app notification records and
 * system toasts. The query methods read the device repository and the transfer store, match
 * sessions to devices by peer IP, and condense them through BuildNotification and the two
 * GetNotificationState overloads. A share request publishes an in-app preview and shows a toast
 * with accept and cancel actions, and an always-accept message sets that device's permission. A
 * finished transfer clears the request toast and queues the session for its peer in
 * _pendingDeviceSessions. The queue is turned into one combined preview only once that peer has no
 * incoming transfer still in progress.
 */
using BrareVan.LorbeRel.Notifications.Contracts;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.MelranexDrop.Common;
using BrareVan.MelranexDrop.Core;
using BrareVan.MelranexDrop.Entities.Sessions;
using BrareVan.LorbeRel.Meshnet.Contracts.Interfaces;
using BrareVan.LorbeRel.Meshnet.Contracts.Models;
using BrareVan.LorbeRel.Meshnet.App.Infrastructure;
using BrareVan.LorbeRel.Meshnet.App.UIServices.MelranexDrop;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing.Events;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing.Models;
using LorbeRel.Core.Common;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Interfaces.ToastNotifications;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.Core.Models.Notifications.Other;
using LorbeRel.Core.Models.Settings;
using BrareVan.UI.Localization.Extensions;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Notifications.Contracts.ToastNotifications;
using LorbeRel.Resources;

namespace BrareVan.LorbeRel.Meshnet.App.Handlers
{
    internal class MelranexDropNotificationHandler
        : IMelranexDropNotificationHandler,
           IEventHandler<FileShareRequestedEvent>,
           IEventHandler<MeshnetAllowAlwaysAcceptFilesMessage>,
           IEventHandler<FileShareFinishedEvent>
    {
        /// <summary>
        /// FilterFinishedSessions compares this against whole elapsed days, and TimeSpan.Days
        /// truncates. A session 30 days and 23 hours old still passes, while one 31 days old is
        /// dropped.
        /// </summary>
        private const int AgeOfNotificationsToRemove = 30;

        private readonly IActionCenterNotificationManager _notificationManager;
        private readonly IEventFacade _eventFacade;
        private readonly ITransfersEntities _transfers;
        private readonly IMeshnetDeviceRepository _deviceRepository;
        private readonly IMeshnetServiceDevices _meshnetServiceDevices;
        private readonly ILogger<MelranexDropNotificationHandler> _log;
        private readonly IDeepLinkOriginValidator _deepLinkOriginValidator;
        private readonly IOptionsMonitor<LorbeRelFeatureConfig> _featureConfig;
        /// <summary>
        /// Keyed by peer IP. The inner dictionary acts as a concurrent set of finished sessions,
        /// and its byte value is never read. Entries wait here until the peer has no in-progress
        /// incoming transfer, and they are removed only when flushed into a preview.
        /// </summary>
        private readonly ConcurrentDictionary<string, ConcurrentDictionary<Session, byte>> _pendingDeviceSessions;

        public MelranexDropNotificationHandler(
            IEventFacade eventFacade,
            ITransfersEntities transfers,
            IMeshnetDeviceRepository deviceRepository,
            IMeshnetServiceDevices meshnetServiceDevices,
            IActionCenterNotificationManager notificationManager,
            IDeepLinkOriginValidator deepLinkOriginValidator,
            ILogger<MelranexDropNotificationHandler> log,
            IOptionsMonitor<LorbeRelFeatureConfig> featureConfig)
        {
            _notificationManager = notificationManager;
            _eventFacade = eventFacade;
            _transfers = transfers;
            _deviceRepository = deviceRepository;
            _log = log;
            _meshnetServiceDevices = meshnetServiceDevices;
            _deepLinkOriginValidator = deepLinkOriginValidator;
            _featureConfig = featureConfig;
            _pendingDeviceSessions = new();
        }

        /// <summary>
        /// Builds one notification per pending incoming session, newest first. Any exception is
        /// logged and turns into an empty array, so callers never see a failure.
        /// </summary>
        public async Task<MelranexDropNotification[]> GetPendingTransferNotifications()
        {
            try
            {
                // Materialized once because it is searched again for every session below.
                var devices = (await _deviceRepository.GetDevices()).ToArray();
                var pendingTransfered = _transfers.GetPendingSessionsByDirection(InOut.In);

                var melranexDropNotifications = new List<MelranexDropNotification>();
                foreach (var session in pendingTransfered)
                {
                    var from = devices.FirstOrDefault(d => d.DeviceIp == session.Peer);
                    if (from is null)
                    {
                        // Sessions from a peer IP that matches no known device are left out
                        // silently.
                        continue;
                    }

                    var fileNodes = session.GetFiles()
                        .Select(x => (x.Size, x.FileName, x.FullPath, x.Id))
                        .ToArray();

                    var melranexDropNotification = new MelranexDropNotification(
                        session.SessionId,
                        from.MagicDns,
                        session.Peer,
                        fileNodes.Sum(x => x.Size),
                        fileNodes.Select(x => x.FileName).ToArray(),
                        fileNodes.Select(x => x.Id).ToArray(),
                        HasAnyHistory(from),
                        session.CreatedTime,
                        true,
                        false,
                        GetNotificationState(session.Root.State),
                        from.GetDeviceDisplayName());

                    melranexDropNotifications.Add(melranexDropNotification);
                }

                return melranexDropNotifications.OrderByDescending(n => n.Created).ToArray();
            }
            catch (Exception ex)
            {
                _log.LogError(ex, "Failed to get pending transfer notifications for MelranexDrop");
                return Array.Empty<MelranexDropNotification>();
            }
        }

        /// <summary>
        /// Produces one notification per known device that has finished incoming sessions. The
        /// sessions are marked shown only after the notification is built, so each result reports
        /// the shown state from before this call, and a later call reports it as shown. Unshown
        /// results sort first (false before true), then newest first.
        /// </summary>
        public async Task<MelranexDropNotification[]> GetFinishedTransferNotifications()
        {
            try
            {
                var devices = await _deviceRepository.GetDevices();

                // The set collapses duplicate device IPs, so a device listed twice still yields a
                // single notification.
                var devicesIps = new HashSet<string>();
                foreach (var device in devices.Select(device => device.DeviceIp))
                {
                    devicesIps.Add(device);
                }

                var sessions = _transfers.GetAllWhere(s => FilterFinishedSessions(s, devicesIps, DateTime.UtcNow));

                var notifications = new List<MelranexDropNotification>();

                foreach (var ip in devicesIps)
                {
                    // Each IP rescans the full filtered result, so the cost grows with devices
                    // times sessions.
                    var ipSessions = sessions.Where(p => p.Peer == ip).ToArray();
                    if (ipSessions.Length == 0)
                    {
                        continue;
                    }

                    // With duplicate IPs, the first device carrying that IP supplies the name and
                    // history.
                    var from = devices.FirstOrDefault(x => x.DeviceIp == ip);
                    if (from == null)
                    {
                        continue;
                    }

                    var notification = BuildNotification(from, ipSessions);

                    notifications.Add(notification);
                    foreach (var session in ipSessions)
                    {
                        // Writing to the session objects changes the stored state that the sort
                        // above and later calls read.
                        session.IsNotificationShown = true;
                    }
                }

                return notifications.OrderBy(x => x.IsNotificationShown).ThenByDescending(s => s.Created).ToArray();
            }
            catch (Exception ex)
            {
                _log.LogError(ex, "Failed to get pending transfer notifications for MelranexDrop");
                return Array.Empty<MelranexDropNotification>();
            }
        }

        /// <summary>
        /// A session is kept only if it is incoming, comes from a known peer, is at most
        /// AgeOfNotificationsToRemove whole days old, and its root ended in success, failure or
        /// cancellation. For example, a session created 31 days before timeNow gives Days = 31,
        /// which is greater than 30, so it is excluded. The `in` modifier passes timeNow by
        /// read-only reference.
        /// </summary>
        public static bool FilterFinishedSessions(Session session, HashSet<string> devicesIps, in DateTime timeNow)
        {
            var days = (timeNow - session.CreatedTime).Days;
            var sessionIncluded = session.Direction == InOut.In &&
                devicesIps.Contains(session.Peer) &&
                days <= AgeOfNotificationsToRemove &&
                session.Root.State is SessionNodeStatus.Success or SessionNodeStatus.Success or SessionNodeStatus.Fail or SessionNodeStatus.Canceled;
            return sessionIncluded;
        }

        /// <summary>
        /// An unknown IP is ignored without logging. The work is synchronous, so a completed task
        /// is returned.
        /// </summary>
        public Task Handle(MeshnetAllowAlwaysAcceptFilesMessage message, CancellationToken ct)
        {
            var device = _deviceRepository.GetDeviceByIp(message.DeviceIp);
            if (device != null)
            {
                _meshnetServiceDevices.PermissionAlwaysAcceptFiles(device, true);
            }

            return Task.CompletedTask;
        }

        public async Task Handle(FileShareFinishedEvent notificationEvent, CancellationToken ct)
        {
            // Per-file FileDownloaded events are dropped here, so only whole-transfer outcomes
            // reach the code below.
            if (notificationEvent.Session == null ||
                notificationEvent.TransferFinished.Reason == TransferFinishedEventReason.FileDownloaded)
            {
                return;
            }

            // Only finalized and failed transfers clear the request preview and toast. Both are
            // keyed by the string form of the transfer id. A cancelled transfer skips this step
            // but is still queued below.
            if (notificationEvent.TransferFinished.Reason == TransferFinishedEventReason.TransferFinalized ||
                notificationEvent.TransferFinished.Reason == TransferFinishedEventReason.TransferFailed)
            {
                var notificationId = notificationEvent.TransferFinished.TransferId.ToString();
                await _eventFacade.Publish(new InAppNotificationPreviewClearMessage(notificationId), ct);
                _notificationManager.RemoveNotification(notificationId, null);
            }

            // Session was tested for null at the top of the method, so the null-forgiving operator
            // only restates that check.
            await ShowFinishedTransferNotification(notificationEvent.Session!, notificationEvent.TransferFinished.Reason, ct);
        }

        /// <summary>
        /// Wraps the single requested session in a one-element array so it goes through the same
        /// BuildNotification path as grouped sessions. It then publishes the in-app preview before
        /// showing the system toast.
        /// </summary>
        public async Task Handle(FileShareRequestedEvent notificationEvent, CancellationToken ct)
        {
            try
            {
                MeshnetDevice? from = _deviceRepository.GetDeviceByIp(notificationEvent.TransferSession.Peer);

                if (from == null)
                {
                    // A request from a peer IP with no known device gets neither a preview nor a
                    // toast.
                    return;
                }

                MelranexDropNotification notification = BuildNotification(from, new[] { notificationEvent.TransferSession });
                await _eventFacade.Publish(new MelranexDropInAppNotificationPreviewRequestedMessage(notification), ct);

                string fileNameMessage;
                string acceptButtonText;
                string notificationTranslation;
                string linkData;

                // Several files get a generic message, and their accept link carries the device IP
                // and display name. A single file shows its own name, and its link carries the
                // first file id and the transfer. If every file was rejected, BuildNotification
                // filters the list down to empty, indexing throws, and the catch below logs it, so
                // no toast appears.
                if (notification.FilesNames.Length > 1)
                {
                    fileNameMessage = (TranslationKeys.FixId0463).GetEnumValue();
                    acceptButtonText = (TranslationKeys.FixId1134).GetEnumValue();
                    linkData = $"?deviceIp={notification.DeviceIp}&deviceDisplayName={notification.DeviceDisplayName}";
                    notificationTranslation = (TranslationKeys.FixId0475).GetEnumValue();
                }
                else
                {
                    fileNameMessage = notification.FilesNames[0];
                    acceptButtonText = (TranslationKeys.FixId0259).GetEnumValue();
                    linkData = $"?fileName={notification.FilesIds.FirstOrDefault()}&transferId={notification.Transfer}";
                    notificationTranslation = (TranslationKeys.FixId0474).GetEnumValue();
                }

                // CurrentValue is read on every request, so a change to the flag applies to the
                // next toast without recreating the handler. When the flag is on, the query string
                // goes through AddSignature and its result replaces linkData in the accept
                // argument. The cancel argument is identical in both branches.
                if (_featureConfig.CurrentValue.DeeplinkOriginValidationEnabled)
                {
                    var signature = await _deepLinkOriginValidator.AddSignature(linkData);
                    ShowNotification(
                        $"{notification.DeviceDisplayName} {notificationTranslation}{Environment.NewLine}{fileNameMessage}{Environment.NewLine}{ByteCountToFileSizeConverter.FormatFileSize(notification.Size, SizeType.Binary)}",
                        acceptButtonText,
                        $"meshnet_accept_file_transfer{signature}",
                        $"meshnet_cancel_file_transfer?&transferId={notification.Transfer}",
                        notification.Transfer.ToString());
                }
                else
                {
                    ShowNotification(
                        $"{notification.DeviceDisplayName} {notificationTranslation}{Environment.NewLine}{fileNameMessage}{Environment.NewLine}{ByteCountToFileSizeConverter.FormatFileSize(notification.Size, SizeType.Binary)}",
                        acceptButtonText,
                        $"meshnet_accept_file_transfer{linkData}",
                        $"meshnet_cancel_file_transfer?&transferId={notification.Transfer}",
                        notification.Transfer.ToString());
                }
            }
            catch (Exception ex)
            {
                _log.LogError(ex, "Failed to populate notification for MelranexDrop");
            }
        }

        /// <summary>
        /// A device has history if it always accepts files, has more than one pending session, or
        /// has any session that is not pending. Example: a device whose only session is the current
        /// pending request gives 1 &gt; 1 false and no non-pending session, so the result is false.
        /// </summary>
        private bool HasAnyHistory(MeshnetDevice device)
        {
            var peerSessions = _transfers.GetPeerSessions(device.DeviceIp);
            return device.AlwaysAcceptFiles ||
                peerSessions.Count(x => x.Root.State is SessionNodeStatus.Pending) > 1 ||
                peerSessions.Any(x => x.Root.State is not (SessionNodeStatus.Pending));
        }

        /// <summary>
        /// The newest session supplies the id, peer and creation time, while the files are pooled
        /// from all the given sessions. An empty array would make First throw, so every caller
        /// passes at least one session.
        /// </summary>
        private MelranexDropNotification BuildNotification(MeshnetDevice device, Session[] sessions)
        {
            var firstSession = sessions.OrderByDescending(s => s.CreatedTime).First();
            var state = GetNotificationState(sessions);
            var files = sessions.SelectMany(x => x.GetFiles()).ToArray();

            // While the group is still pending, rejected files are left out of both the total size
            // and the name and id lists. Finished groups keep them.
            if (state == MelranexDropInAppNotificationState.Pending)
            {
                files = files.Where(x => x.State != SessionNodeStatus.Rejected && x.State != SessionNodeStatus.TerminalRejected).ToArray();
            }

            return new MelranexDropNotification(
                firstSession.SessionId,
                device.MagicDns,
                firstSession.Peer,
                files.Sum(x => x.Size),
                files.Select(x => x.FileName).ToArray(),
                files.Select(x => x.Id).ToArray(),
                HasAnyHistory(device),
                firstSession.CreatedTime,
                firstSession.Root.State == SessionNodeStatus.Pending,
                sessions.All(x => x.IsNotificationShown),
                state,
                device.GetDeviceDisplayName());
        }

        /// <summary>
        /// Builds a toast with a localized title and two actions: the given accept action and a
        /// localized cancel action. Clicking the toast body instead uses the compressed default
        /// arguments, which carry the message id and a deeplink that opens the transfer history.
        /// The toast uses the short expiration setting.
        /// </summary>
        private void ShowNotification(string content, string acceptButtonText, string acceptNotificationArg, string cancelNotificationArg, string messageId)
        {
            _notificationManager.ShowNotificationAsync(
                new()
                {
                    Title = (TranslationKeys.FixId0476).GetEnumValue(),
                    Content = content,
                    MessageId = messageId,
                    Actions =
                    [
                        new(acceptButtonText, acceptNotificationArg, true),
                        new((TranslationKeys.FixId0260).GetEnumValue(), cancelNotificationArg, true),
                    ],
                    DefaultActionArguments = ObjectCompressor.CompressObject(
                        new NotificationActionArgs(
                            messageId,
                            new Dictionary<string, string>
                            {
                                { Consts.DeeplinkOpenDeeplink, "lorberel://meshnet_show_file_transfer_history" },
                            },
                            null)),
                },
                ToastNotificationExpirationConfig.Short);
        }

        /// <summary>
        /// A toast is shown only for incoming sessions whose root was not rejected and whose finish
        /// reason is one of the four listed. The `or` patterns bind inside `is` before `&amp;&amp;`
        /// is applied.
        /// </summary>
        private static bool ShouldNotificationBeShown(Session session, TransferFinishedEventReason reason)
        {
            return session.Root.State is not SessionNodeStatus.Rejected and not SessionNodeStatus.TerminalRejected &&
                reason is TransferFinishedEventReason.TransferFinalized or TransferFinishedEventReason.FileDownloaded or TransferFinishedEventReason.TransferCanceled or TransferFinishedEventReason.TransferFailed &&
                session.Direction == InOut.In;
        }

        /// <summary>
        /// The checks run in order. If every root succeeded or was cancelled, the result is
        /// Dismissed. Otherwise any success, cancellation or failure makes it Expanded, and only an
        /// all-pending or in-progress group stays Pending. Example: one Success and one Fail are
        /// not all success or cancelled, but at least one matches the second check, so the result
        /// is Expanded.
        /// </summary>
        private static MelranexDropInAppNotificationState GetNotificationState(Session[] sessions)
        {
            if (sessions.All(s => s.Root.State is SessionNodeStatus.Success or SessionNodeStatus.Canceled))
            {
                return MelranexDropInAppNotificationState.Dismissed;
            }

            if (sessions.Any(s => s.Root.State is SessionNodeStatus.Canceled or SessionNodeStatus.Fail or SessionNodeStatus.Success))
            {
                return MelranexDropInAppNotificationState.Expanded;
            }

            return MelranexDropInAppNotificationState.Pending;
        }

        /// <summary>
        /// Called only for single pending sessions in GetPendingTransferNotifications. Statuses
        /// other than Success and Fail fall to Dismissed.
        /// </summary>
        private static MelranexDropInAppNotificationState GetNotificationState(SessionNodeStatus sessionStatus)
        {
            return sessionStatus switch
            {
                SessionNodeStatus.Success => MelranexDropInAppNotificationState.Pending,
                SessionNodeStatus.Fail => MelranexDropInAppNotificationState.Expanded,
                _ => MelranexDropInAppNotificationState.Dismissed,
            };
        }

        /// <summary>
        /// Queues the finished session under its peer IP, then builds and publishes one preview for
        /// everything queued once that peer has no incoming session still in progress. All failures
        /// are logged rather than thrown back to the event handler.
        /// </summary>
        private async Task ShowFinishedTransferNotification(Session notificationSession, TransferFinishedEventReason reason, CancellationToken ct)
        {
            try
            {
                if (!ShouldNotificationBeShown(notificationSession, reason))
                {
                    return;
                }

                var deviceIp = notificationSession.Peer;
                // The add path starts a new set holding this session. The update path adds to the
                // existing set, and TryAdd ignores a session that is already queued. The add value
                // is built on every call, even when the update path runs.
                _pendingDeviceSessions.AddOrUpdate(
                    deviceIp,
                    new ConcurrentDictionary<Session, byte>(
                        new List<KeyValuePair<Session, byte>>
                        {
                            new(notificationSession, default),
                        }),
                    (_, bag) =>
                    {
                        bag.TryAdd(notificationSession, default);
                        return bag;
                    });

                // The property pattern checks that Root is not null before State is read, so
                // sessions without a root never count as in progress.
                if (_transfers.GetAllWhere(session =>
                        session is { Root: not null, Direction: InOut.In } &&
                        session.Root.State is SessionNodeStatus.InProgress &&
                        session.Peer == deviceIp).Length == 0)
                {
                    var device = _deviceRepository.GetDeviceByIp(deviceIp);

                    // If the device is unknown, the queued sessions stay in the dictionary until a
                    // later finish event for that peer flushes them.
                    if (device is not null &&
                        _pendingDeviceSessions.TryGetValue(deviceIp, out var queuedSessions))
                    {
                        var notification = BuildNotification(device, queuedSessions.Keys.ToArray());
                        _pendingDeviceSessions.TryRemove(deviceIp, out _);

                        await _eventFacade.Publish(new MelranexDropInAppNotificationPreviewRequestedMessage(notification), ct);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.LogError(ex, "Failed to show MelranexDrop transfer finished");
            }
        }
    }
}
