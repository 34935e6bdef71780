#nullable enable

namespace BrareVan.LorbeRel.Connection.TimeToConnect.Contracts.Notifications;

using System;
using BrareVan.LorbeRel.Connection.TimeToConnect.Contracts.Enums;

/// <summary>
/// Signals that a time-to-connect checkpoint was reached.
/// </summary>
public readonly record struct TimeToConnectCheckpointReached(
    Guid ConnectionId,
    TimeToConnectCheckpoint Checkpoint,
    DateTimeOffset Timestamp);
