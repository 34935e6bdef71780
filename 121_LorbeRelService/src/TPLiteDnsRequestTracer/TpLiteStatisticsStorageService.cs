/*
 * Adds blocked-request counts into hourly rows, answers range and daily-summary queries, and
 * purges rows past the retention window. Add and the hourly purge share an async lock, so a row's
 * read-modify-write never interleaves with deletion; reads take no lock. The constructor registers
 * GetDailySummary as a query handler and starts the purge task. Dispose unregisters the handler
 * and stops the task.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Common.Concurrency;
using BrareVan.LorbeRel.PeriodicTasks.Interfaces;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.TPLite;
using LorbeRel.Core.Interfaces.DateTimeProvider;
using LorbeRel.Service.Contracts.TPLiteDnsRequestTracer;
using LorbeRel.Service.TPLiteDnsRequestTracer.TPLiteSqlite;

namespace LorbeRel.Service.TPLiteDnsRequestTracer;

public sealed class TpLiteStatisticsStorageService : ITpLiteStatisticsStorageService, IDisposable
{
    /// <summary>
    /// Each purge deletes rows keyed before the hour that lies this many days before the current
    /// UTC time.
    /// </summary>
    private const int RetentionDays = 13;

    private readonly ILogger<TpLiteStatisticsStorageService> _logger;

    private readonly ITpLiteStatisticsRepository _tpLiteStatisticsRepository;

    private readonly IDateTimeProvider _dateTimeProvider;

    private readonly IQuery _query;

    private readonly IPeriodicTask _periodicTask;

    private readonly AsyncLock _lock = new();

    public TpLiteStatisticsStorageService(
        ILogger<TpLiteStatisticsStorageService> logger,
        ITpLiteStatisticsRepository tpLiteStatisticsRepository,
        IDateTimeProvider dateTimeProvider,
        IQuery query,
        IPeriodicTaskFactory periodicTaskFactory)
    {
        _logger = logger;
        _tpLiteStatisticsRepository = tpLiteStatisticsRepository;
        _dateTimeProvider = dateTimeProvider;
        _query = query;

        _query.TryRegister<TpLiteStatisticsCommands.GetDailySummaryLite, TpLiteStatisticsDailySummary[]>(
            GetDailySummary);

        _periodicTask = periodicTaskFactory.Create(TimeSpan.FromHours(1));
        // startImmediately makes the first purge happen at startup instead of an hour later.
        _periodicTask.Start(PurgeOldEntries, startImmediately: true);
    }

    public async Task Add(TpLiteStatisticsHourlyCounter counter)
    {
        // The lock makes the get-add-replace below atomic with respect to other Adds and purges.
        // Without it, two Adds for the same hour could both read the old row, and one increment
        // would be lost.
        using var _ = await _lock.LockAsync(CancellationToken.None);

        try
        {
            // Counters whose timestamps fall in the same hour share one key, so 3 and then 5 ads
            // blocked in that hour end up as a single row of 8.
            var hourTicks = HourTick.FromDateTime(counter.Timestamp);
            var entity = await _tpLiteStatisticsRepository.Get(hourTicks) ?? new TpLiteStatisticsEntity
            {
                TicksUtc = hourTicks.Ticks
            };

            entity.AdsAndTrackersBlocked += counter.AdsAndTrackersBlocked;
            entity.MaliciousWebsitesBlocked += counter.MaliciousWebsitesBlocked;

            await _tpLiteStatisticsRepository.InsertOrReplace(entity);
        }
        catch (Exception e)
        {
            _logger.LogErrorReport(e, "Failed to insert/update ThreatProtectionLite statistics counters.");
        }
    }

    public async Task<TpLiteStatisticsHourlyCounter[]> GetByDateRange(DateTime dateFrom, DateTime dateTo)
    {
        try
        {
            var hourTickFrom = HourTick.FromDateTime(dateFrom);
            var hourTickTo = HourTick.FromDateTime(dateTo);

            var tpLiteStatisticsEntities = await _tpLiteStatisticsRepository.GetByRange(hourTickFrom, hourTickTo);
            // Stored ticks are UTC and are converted to local time for callers, so a returned
            // Timestamp can show a different hour or date than its UTC key.
            return tpLiteStatisticsEntities.Select(x => new TpLiteStatisticsHourlyCounter
            {
                Timestamp = new DateTime(x.TicksUtc, DateTimeKind.Utc).ToLocalTime(),
                AdsAndTrackersBlocked = x.AdsAndTrackersBlocked,
                MaliciousWebsitesBlocked = x.MaliciousWebsitesBlocked
            }).ToArray();
        }
        catch (Exception e)
        {
            _logger.LogErrorReport(e, "Failed to get ThreatProtectionLite statistics counter range");
        }

        return [];
    }

    public async Task<TpLiteStatisticsDailySummary[]> GetDailySummary(
        TpLiteStatisticsCommands.GetDailySummaryLite arg)
    {
        try
        {
            // Grouping uses the local calendar date of each timestamp, so an hour near midnight
            // UTC can count toward a different day than its UTC date.
            var counters = await GetByDateRange(arg.DateFrom, arg.DateTo);
            return counters
                .GroupBy(x => x.Timestamp.Date)
                .Select(MapToTpLiteStatisticsDailySummary)
                .ToArray();
        }
        catch (Exception e)
        {
            _logger.LogErrorReport(e, "Failed to get ThreatProtectionLite statistics daily summary");
        }

        return [];
    }

    private static TpLiteStatisticsDailySummary MapToTpLiteStatisticsDailySummary(
        IGrouping<DateTime, TpLiteStatisticsHourlyCounter> counters)
    {
        return new TpLiteStatisticsDailySummary(
            Date: counters.Key,
            AdsAndTrackersBlocked: counters.Sum(x => x.AdsAndTrackersBlocked),
            MaliciousWebsitesBlocked: counters.Sum(x => x.MaliciousWebsitesBlocked));
    }

    public async Task PurgeOldEntries(CancellationToken ct)
    {
        using var _ = await _lock.LockAsync(ct);

        try
        {
            // Despite the variable name, this is the retention cutoff, not yesterday.
            var yesterday = _dateTimeProvider.UtcNow.AddDays(-RetentionDays);
            var hourTick = HourTick.FromDateTime(yesterday);
            // Selects every row from the key of default(DateTime) up to, but not including, the
            // cutoff hour. Each stored tick is rebuilt into an HourTick so Delete can remove it by
            // primary key.
            var oldEntries = (await
                _tpLiteStatisticsRepository.GetByRange(HourTick.FromDateTime(default(DateTime)), hourTick))
                .Select(y => HourTick.FromDateTime(new DateTime(y.TicksUtc, DateTimeKind.Utc)))
                .ToArray();

            await _tpLiteStatisticsRepository.Delete(oldEntries);
        }
        catch (Exception e)
        {
            _logger.LogErrorReport(e, "Failed to purge ThreatProtectionLite statistics counters");
        }
    }

    public void Dispose()
    {
        // Unregistering stops further summary queries from reaching this instance, and stopping
        // the task ends the hourly purges.
        _query.Unregister<TpLiteStatisticsCommands.GetDailySummaryLite, TpLiteStatisticsDailySummary[]>();
        _periodicTask.Stop();
    }
}
