/*
 * Defines the key names used in the time-to-connect analytics payload, including how
 * per-checkpoint keys are built from the checkpoint enum.
 */
using BrareVan.LorbeRel.Connection.TimeToConnect.Contracts.Enums;

namespace BrareVan.LorbeRel.Connection.TimeToConnect.Analytics;

internal static class TimeToConnectPayloadKeys
{
    public const string Prefix = "Ttc";
    public const string FlowName = Prefix + "FlowName";
    public const string SchemaVersion = "SchemaVersion";
    public const string ConnectionId = "ConnectionId";
    public const string ConnectionFlowId = "ConnectionFlowId";
    public const string Protocol = "Protocol";
    public const string IntentOrigin = "IntentOrigin";
    public const string CheckpointCount = "CheckpointCount";
    public const string TotalMs = "TotalDurationMs";
    public const string CheckpointPrefix = Prefix + "At";

    /// <summary>
    /// Appends the enum's string form, so Intent becomes "TtcAtIntent" and Secured becomes
    /// "TtcAtSecured".
    /// </summary>
    public static string Checkpoint(TimeToConnectCheckpoint checkpoint) => CheckpointPrefix + checkpoint;
}
