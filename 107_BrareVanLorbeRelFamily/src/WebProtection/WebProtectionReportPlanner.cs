using System;
using System.Collections.Generic;
using System.Linq;
using BrareVan.LorbeRel.Family.Events;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;

namespace BrareVan.LorbeRel.Family.WebProtection;

/// <summary>
/// Turns the statistics into what must still be reported, and what has already been.
/// </summary>
internal static class WebProtectionReportPlanner
{
    private static readonly TimeOnly _endOfDay = new(23, 59, 59);

    /// <summary>
    /// The first day still to read: the day after the last one reported, or today when there is none.
    /// </summary>
    public static DateOnly FirstDayToRead(WebProtectionProgress? progress, in DateOnly today) => progress is { LastDaySent: var lastDay } && lastDay < today
        ? lastDay.AddDays(1)
        : today;

    /// <summary>
    /// Reports every full day read since the last one, today's scam alerts, and today's counts when asked.
    /// </summary>
    public static WebProtectionReport Plan(WebProtectionProgress? progress, IReadOnlyList<WebProtectionDayTotals> totals, in DateTimeOffset now,
        TimeZoneInfo zone, bool reportTodaysCounts)
    {
        var today = LocalDays.Of(now, zone);
        // ToDictionary throws if the statistics list the same day twice.
        var days = totals.ToDictionary(day => day.Day);
        var current = Totals(days, today);

        if (progress == null)
        {
            // The first check reports nothing: today's counts so far are stored as counted before joining.
            return new WebProtectionReport(
                new WebProtectionProgress(today.AddDays(-1), current.ScamWebsitesBlocked, 0, 0, AdsAndTrackers(current),
                    current.MaliciousWebsitesBlocked),
                Array.Empty<FamilyEvent>());
        }

        // Also covers a clock moved back behind the stored day: nothing is sent and the stored
        // progress is kept as is.
        if (progress.LastDaySent >= today)
        {
            // No day is left unreported before today.
            return new WebProtectionReport(progress, Array.Empty<FamilyEvent>());
        }

        var firstDay = progress.LastDaySent.AddDays(1);
        var events = new List<FamilyEvent>();

        // A full day can no longer grow, so everything above what was already reported must reach the backend.
        // Only the first day read holds what the last check already reported and what came before joining.
        for (var day = firstDay; day < today; day = day.AddDays(1))
        {
            var first = day == firstDay;
            var counts = Totals(days, day);
            var blockedAt = LocalDays.Start(day, zone);

            var adsAndTrackers = AfterJoin(AdsAndTrackers(counts), first ? progress.AdsAndTrackersBeforeJoin : 0);
            var malicious = AfterJoin(counts.MaliciousWebsitesBlocked, first ? progress.MaliciousBeforeJoin : 0);

            // The scam alerts of a finished day are stamped at 23:59:59 local time of that day.
            AddScamAlerts(events, counts.ScamWebsitesBlocked - (first ? progress.ScamAlerted : 0), LocalTime(day, _endOfDay, zone));
            // A grown count is sent as the day's whole total, not the growth: 7 after 4 reported
            // sends 7.
            AddCount(events, FamilyEventIdentifier.AdsAndTrackersBlocked, CountIfGrown(adsAndTrackers, first ? progress.AdsAndTrackersReported : 0), blockedAt);
            AddCount(events, FamilyEventIdentifier.MaliciousWebsiteBlocked, CountIfGrown(malicious, first ? progress.MaliciousReported : 0), blockedAt);
        }

        // The parent must be told about today's scams now, not at 23:59. The next check picks up whatever happens
        // after this instant.
        var todayIsFirst = firstDay == today;
        // When earlier days were still open, ScamAlerted belongs to an older day, so every scam
        // blocked today is alerted.
        AddScamAlerts(events, current.ScamWebsitesBlocked - (todayIsFirst ? progress.ScamAlerted : 0), now);

        // What was counted before joining stays out of today's counts.
        var adsAndTrackersBeforeJoin = StillBeforeJoin(AdsAndTrackers(current), todayIsFirst ? progress.AdsAndTrackersBeforeJoin : 0);
        var maliciousBeforeJoin = StillBeforeJoin(current.MaliciousWebsitesBlocked, todayIsFirst ? progress.MaliciousBeforeJoin : 0);
        var todaysAdsAndTrackers = AdsAndTrackers(current) - adsAndTrackersBeforeJoin;
        var todaysMalicious = current.MaliciousWebsitesBlocked - maliciousBeforeJoin;
        // Reported counts only carry over when today was already the first day read; a new day
        // starts from zero.
        var adsAndTrackersReported = todayIsFirst ? progress.AdsAndTrackersReported : 0;
        var maliciousReported = todayIsFirst ? progress.MaliciousReported : 0;

        if (reportTodaysCounts)
        {
            // Today's counts are reported as well, whenever they have grown.
            var blockedAt = LocalDays.Start(today, zone);
            AddCount(events, FamilyEventIdentifier.AdsAndTrackersBlocked, CountIfGrown(todaysAdsAndTrackers, adsAndTrackersReported), blockedAt);
            AddCount(events, FamilyEventIdentifier.MaliciousWebsiteBlocked, CountIfGrown(todaysMalicious, maliciousReported), blockedAt);

            // Stores exactly what was sent, so the next check only reports further growth.
            adsAndTrackersReported = todaysAdsAndTrackers;
            maliciousReported = todaysMalicious;
        }
        else
        {
            // Today's counts are left for a later check; what is stored as reported never exceeds them.
            adsAndTrackersReported = Math.Min(adsAndTrackersReported, todaysAdsAndTrackers);
            maliciousReported = Math.Min(maliciousReported, todaysMalicious);
        }

        // LastDaySent is always yesterday, so full days are never read twice.
        return new WebProtectionReport(
            new WebProtectionProgress(today.AddDays(-1), current.ScamWebsitesBlocked, adsAndTrackersReported, maliciousReported,
                adsAndTrackersBeforeJoin, maliciousBeforeJoin),
            events);
    }

    private static int AdsAndTrackers(in WebProtectionDayTotals totals) => totals.AdsBlocked + totals.TrackersBlocked;

    /// <summary>
    /// The part of the total counted after joining; a total below the count before joining is taken whole.
    /// </summary>
    private static int AfterJoin(int total, int beforeJoin) => total - StillBeforeJoin(total, beforeJoin);

    /// <summary>
    /// The before-join count only applies while the total is at least as large. If the total drops
    /// below it, for example after the statistics were reset, everything is counted as after
    /// joining. Total 10 with 8 before joining gives 2; total 5 gives 5.
    /// </summary>
    private static int StillBeforeJoin(int total, int beforeJoin) => total >= beforeJoin ? beforeJoin : 0;

    private static int CountIfGrown(int count, int reported) => count > reported ? count : 0;

    /// <summary>
    /// One event per scam website blocked, all at the given time. A count that shrank reports nothing.
    /// </summary>
    private static void AddScamAlerts(List<FamilyEvent> events, int blocked, in DateTimeOffset blockedAt)
    {
        // A zero or negative count adds nothing.
        for (var remaining = 0; remaining < blocked; remaining++)
        {
            events.Add(new FamilyEvent(FamilyEventIdentifier.ScamAlert, blockedAt, null));
        }
    }

    private static void AddCount(List<FamilyEvent> events, FamilyEventIdentifier identifier, int count, in DateTimeOffset occurredAt)
    {
        if (count > 0)
        {
            events.Add(new FamilyEvent(identifier, occurredAt, count));
        }
    }

    private static DateTimeOffset LocalTime(in DateOnly day, in TimeOnly time, TimeZoneInfo zone)
    {
        var local = day.ToDateTime(time);
        // The offset is taken for that local time, so days that change daylight saving time get
        // the right UTC instant.
        return new DateTimeOffset(local, zone.GetUtcOffset(local));
    }

    /// <summary>
    /// A day missing from the statistics counts as zero blocks.
    /// </summary>
    private static WebProtectionDayTotals Totals(Dictionary<DateOnly, WebProtectionDayTotals> days, in DateOnly day) => days.TryGetValue(day, out var totals)
            ? totals
            : new WebProtectionDayTotals(day, 0, 0, 0, 0);
}
