using System;
using System.Collections.Generic;
using System.Linq;
using BrareVan.LorbeRel.Connection.TimeToConnect.Contracts.Enums;
using LorbeRel.Shared;

namespace BrareVan.LorbeRel.Connection.TimeToConnect.Model;

// Checkpoints for one connection, with the overall duration from intent to secured.
internal sealed class TimeToConnectAttempt
{
    private readonly List<(TimeToConnectCheckpoint Checkpoint, DateTimeOffset Timestamp)> _checkpoints = [];

    public TimeToConnectAttempt(
        Guid connectionId,
        Guid connectionFlowId,
        string protocol,
        string intentOrigin,
        DateTimeOffset intentTime)
    {
        ConnectionId = connectionId;
        ConnectionFlowId = connectionFlowId;
        Protocol = protocol;
        IntentOrigin = intentOrigin;
        IntentTime = intentTime;

        // Intent is always the first checkpoint, so Checkpoints is never empty.
        Add(TimeToConnectCheckpoint.Intent, intentTime);
    }

    public Guid ConnectionId { get; }

    public Guid ConnectionFlowId { get; }

    public string Protocol { get; }

    public string IntentOrigin { get; }

    public DateTimeOffset IntentTime { get; }

    public IReadOnlyList<(TimeToConnectCheckpoint Checkpoint, DateTimeOffset Timestamp)> Checkpoints => _checkpoints;

    // total connect duration, only present when the attempt reaches Secured.
    public int? TotalMilliseconds
    {
        get
        {
            var securedAt = SecuredAt;
            // Example: intent at 12:00:00.000 and secured at 12:00:02.345 gives 2345.
            return securedAt is null ? null : (securedAt - IntentTime)?.TotalMilisecondsRounded();
        }
    }

    // time of the first secured, kept-first
    private DateTimeOffset? SecuredAt =>
        _checkpoints.Where(entry => entry.Checkpoint == TimeToConnectCheckpoint.Secured).Select(entry => (DateTimeOffset?)entry.Timestamp).FirstOrDefault();

    public void Add(TimeToConnectCheckpoint checkpoint, DateTimeOffset timestamp)
    {
        // Unknown is not a real checkpoint, filter it out
        if (checkpoint == TimeToConnectCheckpoint.Unknown)
        {
            return;
        }

        // Any later Intent is ignored because the constructor already recorded one at IntentTime.
        if (checkpoint == TimeToConnectCheckpoint.Intent && _checkpoints.Count > 0)
        {
            return; // intent recorded at creation 
        }

        _checkpoints.Add((checkpoint, timestamp));
    }
}
