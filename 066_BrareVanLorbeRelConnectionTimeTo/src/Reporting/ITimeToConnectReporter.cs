#nullable enable

namespace BrareVan.LorbeRel.Connection.TimeToConnect.Contracts.Reporting;

using System;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Connection.TimeToConnect.Contracts.Enums;

/// <summary>
/// Reports time-to-connect checkpoints to the observer service.
/// </summary>
public interface ITimeToConnectReporter
{
    /// <summary>
    /// Creates an attempt with a fixed intent timestamp.
    /// </summary>
    /// <param name="connectionId">Attempt id.</param>
    /// <param name="connectionFlowId">Connection flow id.</param>
    /// <param name="protocol">Selected protocol.</param>
    /// <param name="intentOrigin">Intent origin.</param>
    /// <param name="intentTime">UTC intent time.</param>
    /// <returns>Task that completes when the attempt has been created.</returns>
    Task OpenAttempt(Guid connectionId, Guid connectionFlowId, string protocol, string intentOrigin, DateTimeOffset intentTime);

    /// <summary>
    /// Marks a checkpoint with server UTC time.
    /// </summary>
    /// <param name="connectionId">Attempt id.</param>
    /// <param name="checkpoint">Checkpoint to mark.</param>
    void Mark(Guid connectionId, TimeToConnectCheckpoint checkpoint);

    /// <summary>
    /// Marks a checkpoint with a specific UTC timestamp.
    /// </summary>
    /// <param name="connectionId">Attempt id.</param>
    /// <param name="checkpoint">Checkpoint to mark.</param>
    /// <param name="timestamp">Checkpoint UTC timestamp.</param>
    void Mark(Guid connectionId, TimeToConnectCheckpoint checkpoint, DateTimeOffset timestamp);
}
