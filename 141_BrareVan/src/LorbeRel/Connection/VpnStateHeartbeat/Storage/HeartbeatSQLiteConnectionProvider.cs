/*
 * Lazily opens one shared, lockable SQLite connection to the heartbeat database file and hands it
 * to every caller of Get, creating the database directory on first open. A gate lock guards both
 * the lazy open and disposal, so once disposed, Get throws instead of reopening.
 */
using Microsoft.Extensions.Logging;
using SQLite;
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace BrareVan.LorbeRel.Connection.VpnStateHeartbeat.Storage;

/// <summary>
/// Singleton class to provide access to SQLite database.
/// </summary>
[ExcludeFromCodeCoverage(Justification =
    "DB path is a constant under ProgramData; a test would hit the real file. Verified manually at service start/stop.")]
internal sealed class HeartbeatSQLiteConnectionProvider(ILogger<HeartbeatSQLiteConnectionProvider> logger)
    : ISQLiteConnectionProvider, IDisposable
{
    /// <summary>
    /// Guards _connection and _disposed; it is separate from the connection's own lock, which
    /// callers take around their queries.
    /// </summary>
    private readonly object _gate = new();
    private SQLiteConnectionWithLock? _connection;
    private bool _disposed;

    public SQLiteConnectionWithLock Get()
    {
        lock (_gate)
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(nameof(HeartbeatSQLiteConnectionProvider),
                    "VPN state heartbeat SQLite connection is closed and disposed.");
            }

            // The first call opens and caches the connection; later calls return the same
            // instance.
            return _connection ??= Open();
        }
    }

    private static SQLiteConnectionWithLock Open()
    {
        if (!Directory.Exists(SqliteConsts.ProgramDataConnectionsDir))
        {
            Directory.CreateDirectory(SqliteConsts.ProgramDataConnectionsDir);
        }

        // ReadWrite with Create makes the database file if it is absent; the directory must
        // already exist, hence the check above.
        return new SQLiteConnectionWithLock(
            new SQLiteConnectionString(
                SqliteConsts.VpnStateHeartbeatDbFilePath,
                SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create,
                true));
    }

    private void CloseConnection()
    {
        if (_connection == null)
        {
            return;
        }

        try
        {
            logger.LogInformation("Closing vpn state heartbeat db connection. ");

            // Taking the connection's lock waits for any repository operation that holds it to
            // finish before the connection is disposed.
            using var _ = _connection.Lock();
            _connection.Dispose();
        }
        catch (Exception e)
        {
            logger.LogError(e, "Exception while closing vpn state heartbeat db connection.");
        }
    }

    public void Dispose()
    {
        lock (_gate)
        {
            if (_disposed)
            {
                return;
            }

            _disposed = true;
            CloseConnection();
        }
    }
}
