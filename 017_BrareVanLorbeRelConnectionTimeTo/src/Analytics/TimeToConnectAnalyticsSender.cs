/*
 * Turns a finished connection attempt into one flat key/value analytics event and hands it to the
 * developer analytics sink. The fixed fields come first, then the total duration (only when the
 * attempt has one), then one timestamp entry per recorded checkpoint. Send is the only entry
 * point, and it never throws: any failure is logged instead.
 */
using System;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using BrareVan.FendaTo.Core.Interfaces;
using BrareVan.LorbeRel.Connection.TimeToConnect.Model;

namespace BrareVan.LorbeRel.Connection.TimeToConnect.Analytics;

internal interface ITimeToConnectAnalyticsSender
{
    void Send(TimeToConnectAttempt attempt);
}

internal sealed class TimeToConnectAnalyticsSender : ITimeToConnectAnalyticsSender
{
    private const string FlowName = "TimeToConnectSuccessFlow";
    private const int SchemaVersion = 1;
    /// <summary>
    /// Round-trip format: an ISO 8601 timestamp with fractional seconds and the UTC offset, so
    /// receivers can order checkpoints exactly.
    /// </summary>
    private const string TimestampFormat = "O";

    private readonly IDeveloperAnalytics _developerAnalytics;
    private readonly ILogger<TimeToConnectAnalyticsSender> _logger;

    public TimeToConnectAnalyticsSender(
        IDeveloperAnalytics developerAnalytics,
        ILogger<TimeToConnectAnalyticsSender> logger)
    {
        _developerAnalytics = developerAnalytics;
        _logger = logger;
    }

    public void Send(TimeToConnectAttempt attempt)
    {
        try
        {
            // The GUIDs are sent as strings. CheckpointCount counts every recorded entry,
            // including the Intent entry added when the attempt was created.
            var payload = new Dictionary<string, object>
            {
                [TimeToConnectPayloadKeys.FlowName] = FlowName,
                [TimeToConnectPayloadKeys.SchemaVersion] = SchemaVersion,
                [TimeToConnectPayloadKeys.ConnectionId] = attempt.ConnectionId.ToString(),
                [TimeToConnectPayloadKeys.ConnectionFlowId] = attempt.ConnectionFlowId.ToString(),
                [TimeToConnectPayloadKeys.Protocol] = attempt.Protocol,
                [TimeToConnectPayloadKeys.IntentOrigin] = attempt.IntentOrigin,
                [TimeToConnectPayloadKeys.CheckpointCount] = attempt.Checkpoints.Count,
            };

            // The key is left out entirely, rather than set to zero, when no Secured checkpoint
            // was recorded, because TotalMilliseconds is null then.
            if (attempt.TotalMilliseconds is { } total)
            {
                payload[TimeToConnectPayloadKeys.TotalMs] = total;
            }

            foreach (var (checkpoint, timestamp) in attempt.Checkpoints)
            {
                // TryAdd keeps the first timestamp when a checkpoint repeats, so a repeated
                // checkpoint contributes one key while CheckpointCount still counts both entries.
                payload.TryAdd(TimeToConnectPayloadKeys.Checkpoint(checkpoint), timestamp.ToString(TimestampFormat));
            }

            _developerAnalytics.SendDeveloperAnalyticsEvent(payload);

            _logger.LogInformation(
                "Sent time-to-connect attempt {connectionId} with {checkpointCount} checkpoints",
                attempt.ConnectionId,
                attempt.Checkpoints.Count);
        }
        catch (Exception ex)
        {
            // Errors from building the payload or sending it end here and are not rethrown, so the
            // aggregator's notification handler always completes.
            _logger.LogError(ex, "Failed to send time-to-connect attempt {connectionId}", attempt.ConnectionId);
        }
    }
}
