using SQLite;
using System;

namespace BrareVan.LorbeRel.Connection.VpnStateHeartbeat.Storage.Data;

/// <summary>
/// Represents a single VPN state heartbeat history record.
/// </summary>
[Table(SqliteConsts.VpnStateHeartbeatHistoryTableName)]
public record VpnStateHeartbeatEntity
{
    /// <summary>
    /// The Id is assigned by SQLite on insert; the default value 0 is replaced.
    /// </summary>
    [AutoIncrement]
    [PrimaryKey]
    public int Id { get; init; }

    public VpnState VpnState { get; init; }

    /// <summary>
    /// Stores the UTC time of the write.
    /// </summary>
    public DateTimeOffset TimestampUtc { get; init; }
}
