#nullable enable

namespace BrareVan.LorbeRel.Connection.TimeToConnect.Contracts.Notifications;

using System;

/// <summary>
/// Signals that the observer has begun observing a time-to-connect attempt.
/// </summary>
public readonly record struct TimeToConnectAttemptStarted(
    Guid ConnectionId,
    Guid ConnectionFlowId,
    string Protocol,
    string IntentOrigin,
    DateTimeOffset Timestamp);
