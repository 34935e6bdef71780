/*
 * Reports time-to-connect progress by publishing attempt-start and checkpoint notifications
 * through an event source, but only while IsNewTimeToConnectTrackingEnabled is set. The flag is
 * read from the options monitor's CurrentValue on each publish, so a reloaded setting applies to
 * the next notification. OpenAttempt returns the publish task to its caller, while Mark does not
 * return it and hands it to SafeIgnore with the logger.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.Common;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Connection.TimeToConnect.Contracts.Enums;
using BrareVan.LorbeRel.Connection.TimeToConnect.Contracts.Notifications;
using BrareVan.LorbeRel.Connection.TimeToConnect.Contracts.Reporting;
using BrareVan.LorbeRel.Connection.TimeToConnect.Reporting.Exceptions;
using LorbeRel.Service.Contracts.Models.Settings;

namespace BrareVan.LorbeRel.Connection.TimeToConnect.Reporting;

public sealed class TimeToConnectReporter : ITimeToConnectReporter
{
    private readonly IEventSource _events;
    private readonly IOptionsMonitor<ConnectionFeatureConfig> _featureConfig;
    private readonly ILogger<TimeToConnectReporter> _logger;

    public TimeToConnectReporter(IEventSource events, IOptionsMonitor<ConnectionFeatureConfig> featureConfig, ILogger<TimeToConnectReporter> logger)
    {
        _events = events;
        _featureConfig = featureConfig;
        _logger = logger;
    }

    /// <summary>
    /// The caller-supplied intentTime becomes the notification timestamp, not the time of the call.
    /// </summary>
    public Task OpenAttempt(Guid connectionId, Guid connectionFlowId, string protocol, string intentOrigin, DateTimeOffset intentTime)
        => Publish(new TimeToConnectAttemptStarted
        {
            ConnectionId = connectionId,
            ConnectionFlowId = connectionFlowId,
            Protocol = protocol,
            IntentOrigin = intentOrigin,
            Timestamp = intentTime
        });

    /// <summary>
    /// Stamps the checkpoint with the UTC time at the moment this overload is called.
    /// </summary>
    public void Mark(Guid connectionId, TimeToConnectCheckpoint checkpoint)
        => Mark(connectionId, checkpoint, DateTimeOffset.UtcNow);

    public void Mark(Guid connectionId, TimeToConnectCheckpoint checkpoint, DateTimeOffset timestamp)
        => Publish(new TimeToConnectCheckpointReached
        {
            ConnectionId = connectionId,
            Checkpoint = checkpoint,
            Timestamp = timestamp
        }).SafeIgnore(_logger);

    /// <summary>
    /// When the flag is off, the method completes without sending anything. Otherwise, publish
    /// errors are converted by FromPipeError into TimeToConnectPublishException types.
    /// </summary>
    private async Task Publish<T>(T notification)
    {
        if (!_featureConfig.CurrentValue.IsNewTimeToConnectTrackingEnabled)
        {
            return;
        }

        await _events.Publish(notification, TimeToConnectPublishException.FromPipeError).ConfigureAwait(false);
    }
}
