/*
 * Keeps this app's MQTT connection to the notification center tied to the signed-in user, and
 * turns incoming MQTT messages into history entries and NotificationCenterMessageReceived events.
 * OnUserChanged and the periodic health task both lead into OptInAsync, which gets a per-user app
 * id, fetches or reuses opt-in credentials and connects; the MQTT client is also given OptInAsync
 * as its reconnection handler. Incoming messages are parsed, filtered by target id, acknowledged
 * as delivered and checked against History, so a repeated message does not raise the event again.
 * _currentUser, _uniqueAppUserId and _optInData are shared state that OnUserChanged resets on
 * every user switch, and OnBeforeStartup must run before any message handling or health checks
 * happen.
 */
#nullable enable
using System;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Notifications;
using BrareVan.LorbeRel.Mqtt.Contracts;
using BrareVan.LorbeRel.Notifications.Infrastructure.NotificationCenter.Messages;
using BrareVan.LorbeRel.PeriodicTasks.Interfaces;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Startup;
using BrareVan.LorbeRel.Common.Extensions;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Core.Models.NotificationCenter;
using LorbeRel.Core.Models.NotificationCenter.Contracts;
using LorbeRel.Infrastructure.Api;
using LorbeRel.Shared.Core.Interfaces;
using Microsoft.Extensions.Logging;

namespace BrareVan.LorbeRel.Notifications.Infrastructure.NotificationCenter;

public class NotificationCenterClient :
    IOnUserChange,
    INotificationCenterClient,
    IBeforeStartup,
    IAsyncDisposable
{
    /// <summary>
    /// Opt-in data that expires sooner than this is discarded and fetched again before connecting;
    /// for example, credentials expiring in 8 minutes are refreshed and ones expiring in 30 minutes
    /// are reused.
    /// </summary>
    private static readonly TimeSpan _tokenRenewalThreshold = TimeSpan.FromMinutes(10);

    private bool _disposed;
    private const string DeliveredTopic = "delivered";
    private const string AckTopic = "ack";
    private readonly INotificationCenterApiClient _notificationCenterApiClient;
    private readonly ILogger<NotificationCenterClient> _log;
    private User? _currentUser;
    /// <summary>
    /// Source for the opt-in run now in flight, or null when none is running; a newer OptInAsync
    /// cancels the previous run through it.
    /// </summary>
    private CancellationTokenSource? _optInCancellationToken;
    private readonly IMqttClient _mqttClient;
    private readonly IUniqueMachineUserIdGenerator _uniqueMachineUserIdGenerator;
    /// <summary>
    /// Cached per-user app id; it stays null until OptInAsync first resolves it and is reset on
    /// each user change, so the next opt-in computes it for the new user.
    /// </summary>
    private string? _uniqueAppUserId;
    private readonly ActionsQueue _actionsQueue;
    private readonly IPeriodicTask _checkServiceHealthTask;
    /// <summary>
    /// Opt-in credentials reused across connects until they near expiry or are rejected; null means
    /// the next opt-in must fetch new ones.
    /// </summary>
    private Security.Contracts.Messages.OptIn? _optInData;

    /// <summary>
    /// Raised only for a message id not yet in History, and only after the item has been added
    /// there.
    /// </summary>
    public event EventHandler<NotificationCenterMessageReceivedArgs> NotificationCenterMessageReceived;

    public NotificationCenterClient(
        INotificationCenterApiClient notificationCenterApiClient,
        IPeriodicTaskFactory periodicTaskFactory,
        INotificationCenterPeriodicTaskDurationProvider durationProvider,
        INotificationCenterHistory history,
        IMqttClient mqttClient,
        IUniqueMachineUserIdGenerator uniqueMachineUserIdGenerator,
        ILogger<NotificationCenterClient> logger
        )
    {
        _notificationCenterApiClient = notificationCenterApiClient;
        _log = logger;
        History = history;
        _mqttClient = mqttClient;
        _uniqueMachineUserIdGenerator = uniqueMachineUserIdGenerator;
        // Passes OptInAsync to the MQTT client as its reconnection handler, so a reconnect goes
        // through the same credential refresh and connect steps.
        _mqttClient.SetReconnectionHandler(OptInAsync);
        _actionsQueue = new ActionsQueue(ex => ex is not null);
        // The health task's period comes from the duration provider; the task is only created here
        // and is started in OnBeforeStartup.
        _checkServiceHealthTask = periodicTaskFactory.Create(durationProvider.GetPeriodicTaskDuration());
    }

    public Task OnBeforeStartup()
    {
        // Message handling is wired here and not in the constructor, so nothing is processed
        // before startup; the handler finishes synchronously and its task is passed to SafeIgnore
        // with the logger.
        _mqttClient.MessageReceived += (_, e) => OnMqttMessageReceived(in e).SafeIgnore(_log);
        // Each tick runs CheckNcStatusAsync, which opts in again only when the client is
        // disconnected and a user is set.
        _checkServiceHealthTask.Start(CheckNcStatusAsync, true);
        return Task.CompletedTask;
    }

    public async Task OnUserChanged(User user, CancellationToken token)
    {
        // Users are compared by Name only, so a repeated change notice for the same user leaves
        // the connection alone.
        if (user.Name == _currentUser?.Name)
        {
            return;
        }

        if (user.IsLoggedIn())
        {
            _currentUser = user;
            _uniqueAppUserId = null;
            _optInData = null;
            await OptInAsync().ConfigureAwait(false);
        }
        else
        {
            // Disconnects first and then clears state; with _currentUser null, the health task
            // stops trying to reconnect.
            await DisconnectMqtt().ConfigureAwait(false);
            _currentUser = null;
            _uniqueAppUserId = null;
            _optInData = null;
        }
    }

    public INotificationCenterHistory History { get; }

    public void SendUserAck(string messageId, AckTrackTypes trackType)
    {
        // The ack is queued and not awaited, so the caller returns at once; inside, the publish
        // comes before the history update, so a messageId that is not a GUID or is missing from
        // History still has its ack published.
        _actionsQueue.Enqueue(async () =>
        {
            var ackMessage = new NotificationCenterAck(messageId, trackType);
            _log.LogInformation("Sending user ack for message {messageId}", messageId);
            await _mqttClient.Publish(AckTopic, ackMessage).ConfigureAwait(false);

            var historyItem = History.GetById(Guid.Parse(messageId));
            if (historyItem is null)
            {
                return;
            }

            // Storing the track type lets a later repeat of this message resend the same ack from
            // ProcessUserNotification.
            historyItem.Tracked = trackType;
            History.Update(historyItem);
        }).SafeIgnore(_log);
    }

    public void SendDeliveryAck(string messageId)
    {
        // Queued like SendUserAck, but it only publishes to the delivered topic and leaves History
        // unchanged.
        _actionsQueue.Enqueue(async () =>
        {
            var ackMessage = new NotificationCenterDeliveryConfirm(messageId);
            _log.LogInformation("Sending delivery ack for message {messageId}", messageId);
            await _mqttClient.Publish(DeliveredTopic, ackMessage).ConfigureAwait(false);
        }).SafeIgnore(_log);
    }

    public async Task SyncSubscriptions()
    {
        _log.LogInformation("Subscribing to Notification Center topics");
        await _mqttClient.Subscribe().ConfigureAwait(false);
    }

    public async Task DisconnectMqtt()
    {
        // An already disconnected client is skipped with a warning, so logout and DisposeAsync can
        // call this without checking first.
        if (!_mqttClient.IsConnected)
        {
            _log.LogWarning("Client not connected, skipping disconnect");
            return;
        }

        await _mqttClient.Disconnect().ConfigureAwait(false);
    }

    public async Task ConnectMqtt()
    {
        // Does nothing when the client is already connected or no user is signed in.
        await CheckNcStatusAsync().ConfigureAwait(false);
    }

    public async Task TryRevokeToken()
    {
        // Revocation needs the app user id from the opt-in data; after logout or a NotAuthorized
        // connect, _optInData is null and this only logs.
        if (_optInData?.AppUserId is null)
        {
            _log.LogWarning("No opt-in data found, skipping token revocation.");
            return;
        }

        await _notificationCenterApiClient.TryRevokeToken(_optInData.AppUserId).ConfigureAwait(false);
    }

    private async Task CheckNcStatusAsync(CancellationToken ct = default)
    {
        // Both checks are needed: a connected client needs no opt-in, and without a user
        // OptInAsync has no one to identify.
        if (!_mqttClient.IsConnected && _currentUser is not null)
        {
            await OptInAsync().ConfigureAwait(false);
        }
    }

    private async Task OptInAsync()
    {
        // The id is computed once per user and cached; if GetUniqueAppUserId falls back to a
        // random GUID, that value is kept until the next user change.
        if (_uniqueAppUserId is null)
        {
            var uniqueAppUserId = await _uniqueMachineUserIdGenerator
                .GetUniqueAppUserId(_currentUser!)
                .ConfigureAwait(false);
            _uniqueAppUserId = uniqueAppUserId;
        }

        // Swapping in a fresh source and cancelling the one it replaces means an older run still
        // fetching or connecting sees its token cancelled once a newer opt-in starts.
        var optInCancellationToken = new CancellationTokenSource();
        Interlocked.Exchange(ref _optInCancellationToken, optInCancellationToken)?.Cancel();

        try
        {
            await AcquireOrRefreshOptInData(_uniqueAppUserId, optInCancellationToken.Token).ConfigureAwait(false);

            // The API returned no opt-in data, so nothing is connected; the next health tick tries
            // again.
            if (_optInData is null)
            {
                return;
            }

            var parameters = _optInData.ToMqttConnectionParameters(_uniqueAppUserId);

            _log.LogInformation("Received user connection to {endpoint}", parameters.Endpoint);

            var responseCode = await _mqttClient.Connect(parameters, optInCancellationToken.Token)
                .ConfigureAwait(false);

            _log.LogInformation(
                "MQTT connect to {endpoint} finished with {responseCode}, connected: {isConnected}",
                parameters.Endpoint,
                responseCode,
                _mqttClient.IsConnected);

            // Rejected credentials are dropped so the next attempt fetches new ones instead of
            // reusing them.
            if (responseCode == MqttResponseCode.NotAuthorized)
            {
                _optInData = null;
            }
        }
        finally
        {
            // Clears the field only if it still holds this run's source, so a newer run's source
            // stays in place for later cancellation; this run's source is disposed either way.
            Interlocked.CompareExchange(ref _optInCancellationToken, null, optInCancellationToken);
            optInCancellationToken.Dispose();
        }
    }

    private async Task AcquireOrRefreshOptInData(
        string uniqueAppUserId,
        CancellationToken optInCancellationToken)
    {
        // The difference is negative for data that has already expired, which is also below the
        // threshold, so that data is refreshed too.
        if (   _optInData is not null
            && _optInData.ExpiresAt - DateTime.UtcNow < _tokenRenewalThreshold)
        {
            _optInData = null;
        }

        if (_optInData is null)
        {
            var optInData = await _notificationCenterApiClient
                .GetOptInData(uniqueAppUserId, optInCancellationToken)
                .ConfigureAwait(false);
            _optInData = optInData;
        }
    }

    private Task OnMqttMessageReceived(in MqttMessage receivedMessage)
    {
        try
        {
            _log.LogDebug(
                "New notification received for `{topic}`: {payload}",
                receivedMessage.Topic,
                receivedMessage.Payload);

            // A JSON literal null deserializes to null and is turned into an exception, so it
            // reaches the same catch as malformed JSON.
            var payload = JsonSerializer.Deserialize<NotificationCenterPayload>(receivedMessage.Payload)
                          ?? throw new ArgumentException("Unable to parse the notification center payload.");

            _log.LogInformation(
                "Notification received on `{topic}`. MESSAGEID: {messageId}, Type: {messageType}",
                receivedMessage.Topic,
                payload.Message?.Data?.Metadata?.MessageId,
                payload.Message?.Data?.Event?.Type ?? default(InAppNotificationEventType));

            // Only messages addressed to this user's app id are processed; any other message is
            // logged and not acknowledged.
            if (payload.Message?.Data?.Metadata?.TargetUid == _uniqueAppUserId)
            {
                ProcessUserNotification(receivedMessage, payload);
            }
            else
            {
                _log.LogInformation(
                    "Message received for wrong subscriber. Current {_uniqueAppUserId}. Message subscriber: {targetUuid}",
                    _uniqueAppUserId,
                    payload.Message?.Data?.Metadata?.TargetUid);
            }
        }
        catch (Exception exception)
        {
            _log.LogError(exception, "Failed to parse message");
        }

        // All the work above is synchronous, so a completed task is returned once any failure has
        // been logged.
        return Task.CompletedTask;
    }

    private void ProcessUserNotification(in MqttMessage receivedMessage, NotificationCenterPayload payload)
    {
        var messageId = payload.Message?.Data?.Metadata?.MessageId ?? string.Empty;

        // The delivery ack is queued for every addressed message, new or repeated, before the
        // history check; if the id is not a GUID, Guid.Parse then throws into the catch in
        // OnMqttMessageReceived.
        SendDeliveryAck(messageId);

        var exists = History.GetById(Guid.Parse(messageId));
        // For a new id, the item is recorded in History first and the event is raised after, so
        // listeners already find it there.
        if (exists is null)
        {
            _log.LogInformation("MESSAGEID: {messageId} - UNIQUE", messageId);
            History.Add(new NotificationCenterHistoryItem(
                Guid.Parse(messageId),
                receivedMessage.Payload,
                receivedMessage.Topic));

            NotificationCenterMessageReceived?.Invoke(this,
                new NotificationCenterMessageReceivedArgs(receivedMessage.Topic, payload));
            return;
        }

        // For a message seen before that the user has already acted on, the stored ack is resent
        // and no event is raised; one seen before with only Delivered tracked is just logged.
        if (exists.Tracked != AckTrackTypes.Delivered)
        {
            _log.LogInformation("MESSAGEID: {messageId} - DUPLICATED", messageId);
            SendUserAck(messageId, exists.Tracked);
            return;
        }

        _log.LogInformation("MESSAGEID: {messageId} - UNTRACKED", messageId);
    }

    /// <summary>
    /// Only the first call does any work: it cancels an opt-in in flight, disposes the health task
    /// and disconnects if the client is connected.
    /// </summary>
    [SuppressMessage("Design", "CA1031:Do not catch general exception types", Justification = "This is final handler, we cannot throw anything")]
    public async ValueTask DisposeAsync()
    {
        if (_disposed)
        {
            return;
        }

        _disposed = true;

        _optInCancellationToken?.Cancel();
        _optInCancellationToken?.Dispose();

        _checkServiceHealthTask.Dispose();
        await DisconnectMqtt().ConfigureAwait(false);

        GC.SuppressFinalize(this);
    }
}
