/*
 * Stores and reads heartbeat rows through the shared connection from ISQLiteConnectionProvider.
 * Each method takes the connection's lock for its whole operation, so writes, reads and pruning
 * from different threads do not interleave. Only inserts create the table; reads and deletes check
 * for it first and treat a missing table as empty. Every failure is logged and swallowed, giving
 * an empty array, null or no change instead of an exception.
 */
using Microsoft.Extensions.Logging;
using SQLite;
using System;
using System.Linq;

namespace BrareVan.LorbeRel.Connection.VpnStateHeartbeat.Storage;

/// <summary>
/// Repository implementation for CRUD operations for VPN state heartbeat history entities.
/// </summary>
internal sealed class VpnStateHeartbeatRepository : IVpnStateHeartbeatRepository
{
    private readonly ISQLiteConnectionProvider _connectionProvider;
    private readonly ILogger<VpnStateHeartbeatRepository> _logger;

    public VpnStateHeartbeatRepository(ISQLiteConnectionProvider connectionProvider,
        ILogger<VpnStateHeartbeatRepository> logger)
    {
        _connectionProvider = connectionProvider;
        _logger = logger;
    }

    public void AddHeartbeatToHistory(Data.VpnState currentVpnState)
    {
        // The timestamp is taken when the call is made, before waiting for the lock.
        var heartbeatEntity = new Data.VpnStateHeartbeatEntity()
        {
            VpnState = currentVpnState,
            TimestampUtc = DateTimeOffset.UtcNow
        };

        try
        {
            var dbConnectionWithLock = _connectionProvider.Get();
            using var _ = dbConnectionWithLock.Lock();
            // Creates the table when missing, so the first heartbeat ever recorded also sets up
            // the schema.
            dbConnectionWithLock.CreateTable<Data.VpnStateHeartbeatEntity>();
            dbConnectionWithLock.Insert(heartbeatEntity);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Exception while adding heartbeat to vpn state heartbeat db.");
        }
    }

    public Data.VpnStateHeartbeatEntity[] GetHeartbeatHistory()
    {
        try
        {
            var dbConnectionWithLock = _connectionProvider.Get();
            using var _ = dbConnectionWithLock.Lock();

            // Returns an empty array when nothing has been recorded yet, before any insert has
            // created the table.
            if (!TableExists(dbConnectionWithLock))
            {
                return [];
            }

            return dbConnectionWithLock.Table<Data.VpnStateHeartbeatEntity>().ToArray();
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Getting vpn state heartbeat history failed with exception. ");
            return [];
        }
    }

    public Data.VpnStateHeartbeatEntity? GetLastHeartbeat()
    {
        try
        {
            var dbConnectionWithLock = _connectionProvider.Get();
            using var _ = dbConnectionWithLock.Lock();

            // MaxBy runs in memory over every row read from the table and picks the newest
            // TimestampUtc; an existing but empty table also yields null.
            return TableExists(dbConnectionWithLock)
                ? dbConnectionWithLock.Table<Data.VpnStateHeartbeatEntity>().MaxBy(x => x.TimestampUtc)
                : null;
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Getting vpn state heartbeat failed with exception. ");
            return null;
        }
    }

    public void DeleteOlderThan(TimeSpan olderThan)
    {
        // With a 30 day span, any row stamped more than 30 days before now is removed; the
        // DateTime from UtcNow gives an offset of zero.
        var oldestAllowed = new DateTimeOffset(DateTime.UtcNow - olderThan);

        try
        {
            var dbConnectionWithLock = _connectionProvider.Get();
            using var _ = dbConnectionWithLock.Lock();

            if (!TableExists(dbConnectionWithLock))
            {
                return;
            }

            dbConnectionWithLock.Table<Data.VpnStateHeartbeatEntity>()
                .Where(x => x.TimestampUtc < oldestAllowed)
                .Delete();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Exception while deleting expired heartbeats from vpn state heartbeat db.");
        }
    }

    private static bool TableExists(SQLiteConnection dbConnection)
    {
        // GetTableInfo returns no columns for a table that does not exist, so a count of zero
        // means absent.
        return dbConnection.GetTableInfo(SqliteConsts.VpnStateHeartbeatHistoryTableName).Count > 0;
    }
}
