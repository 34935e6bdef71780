/*
 * Reports web protection block totals for the logged-in user as family events. Four triggers lead
 * to a read: a statistics change, an availability change, a daily one-shot timer at 00:05 local
 * time, and ReportCounts, which is the only one that includes today's counts. Each read runs under
 * one async lock. It loads the user's stored progress, fetches the daily totals and lets
 * WebProtectionReportPlanner turn them into events and new progress. It then reports those events
 * and saves the progress if it changed. OnBeforeStartup arms the timer and OnBeforeShutdown
 * disposes it.
 */
using LorbeRel.Core.Contracts.Interfaces.Startup;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Common.Concurrency;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Family.Availability;
using BrareVan.LorbeRel.Family.Events;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.ThreatProtection.Abstractions;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Events;
using Microsoft.Extensions.Logging;

namespace BrareVan.LorbeRel.Family.WebProtection;

/// <summary>
/// Sends the total number of web protection blocks to Family Services.
/// </summary>
internal sealed class FamilyWebProtectionReporter : IBeforeStartup, IBeforeShutdown, IFamilyTotalsSource,
    IEventHandler<FamilyAvailabilityChanged>,
    IEventHandler<WebProtectionStatisticsChanged>
{
    /// <summary>
    /// Local time of day for the daily read (00:05); UntilNextDayRead aims the timer at it.
    /// </summary>
    private static readonly TimeOnly _finishedDayReadTime = new(0, 5);

    private readonly IWebProtectionStatistics _statistics;
    private readonly IFamilyAvailability _availability;
    private readonly IFamilyEventReporter _reporter;
    private readonly IFamilyWebProtectionStore _store;
    private readonly ICurrentUser _currentUser;
    private readonly TimeProvider _timeProvider;
    private readonly ILogger<FamilyWebProtectionReporter> _logger;

    /// <summary>
    /// Serializes every read, so overlapping triggers cannot both load the same progress and report
    /// the same events twice.
    /// </summary>
    private readonly AsyncLock _reading = new();
    /// <summary>
    /// Set in OnBeforeStartup; it fires once and OnNextDay rearms it.
    /// </summary>
    private ITimer? _nextDayTimer;

    public FamilyWebProtectionReporter(
        IWebProtectionStatistics statistics,
        IFamilyAvailability availability,
        IFamilyEventReporter reporter,
        IFamilyWebProtectionStore store,
        ICurrentUser currentUser,
        TimeProvider timeProvider,
        ILogger<FamilyWebProtectionReporter> logger)
    {
        _statistics = statistics;
        _availability = availability;
        _reporter = reporter;
        _store = store;
        _currentUser = currentUser;
        _timeProvider = timeProvider;
        _logger = logger;
    }

    public Task OnBeforeStartup()
    {
        // The period is infinite, so the timer fires once; each firing recomputes the delay from
        // the current local offset instead of assuming a fixed 24 hours.
        _nextDayTimer = _timeProvider.CreateTimer(
            _ => OnNextDay(),
            null,
            UntilNextDayRead(),
            Timeout.InfiniteTimeSpan);
        return Task.CompletedTask;
    }

    public Task OnBeforeShutdown(CancellationToken cancellationToken)
    {
        _nextDayTimer?.Dispose();
        return Task.CompletedTask;
    }

    public async Task Handle(FamilyAvailabilityChanged notification, CancellationToken cancellationToken)
    {
        // Takes the same lock as Read, because this path can also call ReadTotals.
        using var _ = await _reading.LockAsync(cancellationToken).ConfigureAwait(false);

        // Progress is dropped only when membership is known and disallows sending, so an unknown
        // membership keeps it.
        if (_availability.IsMembershipKnown && !CanSend() && _currentUser.IsLoggedIn())
        {
            Forget(_currentUser.User.Id);
            return;
        }

        // Availability changes never report today's partial counts.
        await ReadTotals(reportTodaysCounts: false).ConfigureAwait(false);
    }

    public Task Handle(WebProtectionStatisticsChanged notification,
        CancellationToken cancellationToken) => Read(false, cancellationToken);

    /// <summary>
    /// The only caller that asks for today's counts to be reported.
    /// </summary>
    public Task ReportCounts(CancellationToken cancellationToken) => Read(true, cancellationToken);

    private void OnNextDay()
    {
        // Rearms before reading, so tomorrow's run stays scheduled even if this read fails; the
        // read is not awaited and goes to SafeIgnore with the logger.
        _nextDayTimer?.Change(UntilNextDayRead(), Timeout.InfiniteTimeSpan);
        Read(false, CancellationToken.None).SafeIgnore(_logger);
    }

    private async Task Read(bool reportTodaysCounts, CancellationToken cancellationToken)
    {
        using var _ = await _reading.LockAsync(cancellationToken).ConfigureAwait(false);
        await ReadTotals(reportTodaysCounts).ConfigureAwait(false);
    }

    private async Task ReadTotals(bool reportTodaysCounts)
    {
        if (!CanSend() || !_currentUser.IsLoggedIn())
        {
            return;
        }

        var userId = _currentUser.User.Id;
        // Without stored progress for this user, nothing is read or sent.
        if (!_store.TryGet(userId, out var progress))
        {
            return;
        }

        var now = _timeProvider.GetUtcNow();
        var today = LocalDays.Of(now, _timeProvider.LocalTimeZone);
        // The planner chooses the first day from the progress, and the range ends at today.
        var days = await _statistics
            .GetDailyTotals(WebProtectionReportPlanner.FirstDayToRead(progress, today), today)
            .ConfigureAwait(false);
        // Progress is left untouched, so the next trigger reads the same range again.
        if (days is null)
        {
            _logger.LogDebug("Web protection statistics are not available, " +
                "reading them again on the next change");
            return;
        }

        var report = WebProtectionReportPlanner.Plan(progress, days, now, _timeProvider.LocalTimeZone,
            reportTodaysCounts);
        foreach (var familyEvent in report.Events)
        {
            _reporter.Report(familyEvent);
        }

        // Saves only when the planner returned different progress, avoiding needless writes.
        if (report.Progress != progress)
        {
            _store.Save(userId, report.Progress);
        }

        // Gets the old progress so it can tell a first report from a later one.
        LogReport(progress, report);
    }

    private void LogReport(WebProtectionProgress? progress, WebProtectionReport report)
    {
        // A null previous progress marks the first report; LastDaySent D is logged as starting
        // from D+1.
        if (progress is null)
        {
            _logger.LogInformation("Reporting web protection blocks from {Day} on",
                report.Progress.LastDaySent.AddDays(1));
            return;
        }

        var scamAlerts = report.Events.Count(
            familyEvent => familyEvent.Identifier == FamilyEventIdentifier.ScamAlert);
        if (scamAlerts > 0)
        {
            _logger.LogInformation("Queued {Count} scam alerts", scamAlerts);
        }

        // Every event that is not a scam alert is counted as a block count.
        var counts = report.Events.Count - scamAlerts;
        if (counts > 0)
        {
            _logger.LogInformation("Queued {Count} web protection counts", counts);
        }
    }

    private void Forget(int userId)
    {
        // Delete returns false when nothing was stored, so the message is logged only when
        // progress is actually removed.
        if (!_store.Delete(userId))
        {
            return;
        }

        _logger.LogInformation("Stopped reporting web protection blocks, " +
            "events are not sent for this account");
    }

    /// <summary>
    /// A null membership also yields false.
    /// </summary>
    private bool CanSend() => _availability.Membership is { ShouldSendEvents: true };

    /// <summary>
    /// Example: at 23:00 local, today's 00:05 is past, so the delay is 1h05m to tomorrow; at 00:02
    /// the delay is 3 minutes.
    /// </summary>
    private TimeSpan UntilNextDayRead()
    {
        var now = _timeProvider.GetUtcNow();
        var today = LocalDays.Of(now, _timeProvider.LocalTimeZone);
        var atMidnight = LocalTime(today, _finishedDayReadTime);
        var next = atMidnight > now ? atMidnight : LocalTime(today.AddDays(1), _finishedDayReadTime);
        return next - now;
    }

    /// <summary>
    /// Attaches the zone's UTC offset for that wall-clock time, so the result follows daylight
    /// saving shifts.
    /// </summary>
    private DateTimeOffset LocalTime(in DateOnly day, in TimeOnly time)
    {
        var local = day.ToDateTime(time);
        return new DateTimeOffset(local, _timeProvider.LocalTimeZone.GetUtcOffset(local));
    }
}
