/*
 * Reads and writes hourly counter rows through the shared connection from the factory. Every
 * failure is logged and turned into an empty result. Callers therefore cannot tell a missing row
 * or an empty range from a database error: Get yields null, GetByRange yields an empty array, and
 * the write methods simply return.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions;

namespace LorbeRel.Service.TPLiteDnsRequestTracer.TPLiteSqlite;

public sealed class TpLiteStatisticsRepository : ITpLiteStatisticsRepository
{
    private readonly ILogger<TpLiteStatisticsRepository> _logger;

    private readonly ITpLiteStatisticsSqliteConnectionFactory _connections;

    public TpLiteStatisticsRepository(
        ILogger<TpLiteStatisticsRepository> logger,
        ITpLiteStatisticsSqliteConnectionFactory connections)
    {
        _logger = logger;
        _connections = connections;
    }

    public async Task<TpLiteStatisticsEntity?> Get(HourTick key)
    {
        try
        {
            var dbConnection = await _connections.Get();

            return await dbConnection
                .Table<TpLiteStatisticsEntity>()
                .FirstOrDefaultAsync(x => x.TicksUtc == key.Ticks);
        }
        catch (Exception e)
        {
            _logger.LogErrorReport(e, "Failed to get TpLiteStatisticsEntity value.");
        }

        return null;
    }

    /// <summary>
    /// The range is half-open: the row at from is included and the row at to is not. For hour keys
    /// 10:00 and 12:00, this returns the 10:00 and 11:00 rows only.
    /// </summary>
    public async Task<TpLiteStatisticsEntity[]> GetByRange(HourTick from, HourTick to)
    {
        try
        {
            var dbConnection = await _connections.Get();

            return await dbConnection
                .Table<TpLiteStatisticsEntity>()
                .Where(x => x.TicksUtc >= from.Ticks && x.TicksUtc < to.Ticks)
                .ToArrayAsync();
        }
        catch (Exception e)
        {
            _logger.LogErrorReport(e, "Failed to get TpLiteStatisticsEntity range.");
        }

        return [];
    }

    public async Task InsertOrReplace(TpLiteStatisticsEntity entity)
    {
        try
        {
            var dbConnection = await _connections.Get();

            await dbConnection.InsertOrReplaceAsync(entity);
        }
        catch (Exception e)
        {
            _logger.LogErrorReport(e, "Failed to insert or replace TpLiteStatisticsEntity value.");
        }
    }

    /// <summary>
    /// Keys are deleted one at a time by primary key. If one delete throws, the loop stops: keys
    /// already handled stay deleted and the later ones remain. An empty array only opens the
    /// connection.
    /// </summary>
    public async Task Delete(params HourTick[] keys)
    {
        try
        {
            var dbConnection = await _connections.Get();

            foreach (var key in keys)
            {
                await dbConnection.DeleteAsync<TpLiteStatisticsEntity>(key.Ticks);
            }
        }
        catch (Exception e)
        {
            _logger.LogErrorReport(e, "Failed to delete TpLiteStatisticsEntity value.");
        }
    }
}
