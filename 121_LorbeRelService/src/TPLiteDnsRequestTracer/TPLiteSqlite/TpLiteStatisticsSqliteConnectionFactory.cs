/*
 * Lazily opens one shared SQLite connection to the counters file, creating the directory and the
 * table on first use. Every later caller receives that same instance. A one-slot semaphore
 * serialises creation and disposal, and once disposal has begun, Get throws
 * ObjectDisposedException.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using SQLite;

namespace LorbeRel.Service.TPLiteDnsRequestTracer.TPLiteSqlite;

public sealed class TpLiteStatisticsSqliteConnectionFactory : ITpLiteStatisticsSqliteConnectionFactory, IDisposable
{
    private readonly ILogger<TpLiteStatisticsSqliteConnectionFactory> _logger;

    private readonly SemaphoreSlim _semaphore;

    private SQLiteAsyncConnection? _connection;

    private bool _disposing;

    public TpLiteStatisticsSqliteConnectionFactory(ILogger<TpLiteStatisticsSqliteConnectionFactory> logger)
    {
        _logger = logger;
        _semaphore = new SemaphoreSlim(1, 1);
    }

    public async Task<ISQLiteAsyncConnection> Get()
    {
        await _semaphore.WaitAsync();

        try
        {
            // Once Dispose has set this flag, no connection is handed out, even one that already
            // exists.
            if (_disposing)
            {
                throw new ObjectDisposedException(nameof(TpLiteStatisticsSqliteConnectionFactory), "TpLiteStatistics SQLite connection is closed and disposed.");
            }

            if (_connection != null)
            {
                return _connection;
            }

            if (!Directory.Exists(TpLiteStatisticsSqliteConsts.ThreatProtectionLiteDir))
            {
                Directory.CreateDirectory(TpLiteStatisticsSqliteConsts.ThreatProtectionLiteDir);
                _logger.LogInformation("ThreatProtectionLite directory was created.");
            }

            _connection = new SQLiteAsyncConnection(
                TpLiteStatisticsSqliteConsts.ThreatProtectionLiteFilePath,
                SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create);
            // Table creation runs only on the call that opens the connection, because later calls
            // return early above.
            await _connection.CreateTableAsync<TpLiteStatisticsEntity>();
        }
        finally
        {
            _semaphore.Release();
        }

        return _connection;
    }

    public void Dispose()
    {
        _disposing = true;
        // Waits for any Get already inside the semaphore to finish before the underlying
        // connection is closed.
        _semaphore.Wait();

        try
        {
            (_connection?.GetConnection() as SQLiteConnection)?.Dispose();
            _connection = null;
        }
        finally
        {
            _semaphore.Dispose();
        }
    }
}
