/*
 * Holds the heartbeat table name and the database location: a connections folder inside a LorbeRel
 * folder under the machine-wide common application data folder.
 */
using System;
using System.IO;

namespace BrareVan.LorbeRel.Connection.VpnStateHeartbeat.Storage;

/// <summary>
/// Constants used by the VPN state heartbeat SQLite data access layer.
/// </summary>
internal static class SqliteConsts
{
    /// <summary>
    /// The entity's Table attribute uses this constant, and TableExists looks up the same name, so
    /// both stay in step.
    /// </summary>
    public const string VpnStateHeartbeatHistoryTableName = "VpnStateHeartbeatHistory";

    private static readonly string _programData =
        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "LorbeRel");

    public static readonly string ProgramDataConnectionsDir = Path.Combine(_programData, "connections");

    public static readonly string VpnStateHeartbeatDbFilePath =
        Path.Combine(ProgramDataConnectionsDir, "vpn_state_heartbeat.db");
}
