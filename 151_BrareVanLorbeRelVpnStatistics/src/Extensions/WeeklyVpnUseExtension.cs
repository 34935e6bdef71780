namespace BrareVan.LorbeRel.Vpn.Statistics.Extensions;

using System;
using BrareVan.LorbeRel.Vpn.Statistics.Data;

/// <summary>
/// Extension that takes given datetimes from input record and modifies
/// dictionaries depending on whether given value is in the same day or
/// in different days.
/// </summary>
internal static class WeeklyVpnUseExtension
{
    /// <summary>
    /// Calculates and adds passed time between heartbeats to the given WeeklyVpnUse dictionaries.
    /// </summary>
    /// <param name="weeklyVpnUse">Object to be updated.</param>
    /// <param name="prevHeartbeat">Earlier heartbeat that comes first in time.</param>
    /// <param name="currHeartbeat">Later heartbeat.</param>
    /// <param name="weekStart">First day of week.</param>
    /// <exception cref="ArgumentException">If first heartbeat is not earlier than the second heartbeat.</exception>
    public static void AddTimePassedBetweenHeartbeats(
        this WeeklyVpnUse weeklyVpnUse,
        VpnStateHeartbeat prevHeartbeat,
        VpnStateHeartbeat currHeartbeat,
        DayOfWeek weekStart)
    {
        var prev = prevHeartbeat.TimestampLocalTime;
        var curr = currHeartbeat.TimestampLocalTime;
        // Reversed heartbeats would produce negative spans in the day totals, so they are
        // rejected.
        if (prev > curr)
        {
            throw new ArgumentException($"prevHeartbeat should be earlier than currHeartbeat. ");
        }

        // Handles use case specific for VPN statistics.
        // If heartbeats are in the same day, then datetime (curr - prev) is added to WeeklyVpnUse dictionary;
        // If heartbeat day, month and year do not match:
        // GetTimePastDayStart (time of day only equations) is added to current date's dictionary, GetTimeUntilDayEnd
        // (time of day only equations) is added to prev date's dictionary if the dates belong to the same week, and
        // every day between them in that week is filled with 24h.
        if (prev.Date == curr.Date)
        {
            // The whole gap is credited to a single day.
            weeklyVpnUse.AddTimePassedBetweenSameDayHeartbeats(prev, curr);
        }
        else
        {
            // The gap is split between the end day, the start day and any full days in between.
            weeklyVpnUse.AddTimePassedBetweenDifferentDaysHeartbeats(prev, curr, weekStart);
        }
    }

    /// <summary>
    /// Calculates and adds passed time between heartbeats to the given WeeklyVpnUse dictionaries
    /// assuming heartbeat dates are in same day.
    /// </summary>
    /// <param name="weeklyVpnUse">Object to be updated.</param>
    /// <param name="prevHeartbeatTime">Earlier heartbeat time.</param>
    /// <param name="currHeartbeatTime">Later heartbeat time.</param>
    /// <exception cref="ArgumentException">If first datetime parameter is not earlier than the second.</exception>
    private static void AddTimePassedBetweenSameDayHeartbeats(
        this WeeklyVpnUse weeklyVpnUse,
        DateTime prevHeartbeatTime,
        DateTime currHeartbeatTime)
    {
        if (prevHeartbeatTime > currHeartbeatTime)
        {
            throw new ArgumentException("prevHeartbeat should be earlier than currHeartbeat. ");
        }

        // Same-day gaps are credited to that weekday as a whole.
        TimeSpan difference = currHeartbeatTime - prevHeartbeatTime;
        weeklyVpnUse.VpnOn[currHeartbeatTime.DayOfWeek] += difference;
    }

    /// <summary>
    /// Calculates and adds passed time between heartbeats to the given WeeklyVpnUse dictionaries
    /// assuming heartbeat dates are in different days.
    /// </summary>
    /// <param name="weeklyVpnUse">Object to be updated.</param>
    /// <param name="prevHeartbeatTime">Earlier heartbeat time.</param>
    /// <param name="currHeartbeatTime">Later heartbeat time.</param>
    /// <param name="weekStart">Day of the week to be considered as the first day of the week.</param>
    private static void AddTimePassedBetweenDifferentDaysHeartbeats(
        this WeeklyVpnUse weeklyVpnUse,
        DateTime prevHeartbeatTime,
        DateTime currHeartbeatTime,
        DayOfWeek weekStart)
    {
        // The later day always receives the time since its midnight. For example, a heartbeat at
        // 03:30 adds 3.5 hours.
        weeklyVpnUse.VpnOn[currHeartbeatTime.DayOfWeek] += DateTimeExtension.GetTimePastDayStart(currHeartbeatTime);
        // The tail of the earlier day counts only when it lies in the same week. Otherwise it
        // would be added to a weekday bucket of a different week.
        if (DateTimeExtension.IsSameWeekAs(prevHeartbeatTime, currHeartbeatTime, weekStart))
        {
            // A heartbeat at 22:00 adds 2 hours to its own weekday.
            weeklyVpnUse.VpnOn[prevHeartbeatTime.DayOfWeek] +=
                DateTimeExtension.GetTimeUntilDayEnd(prevHeartbeatTime);
        }

        weeklyVpnUse.AddFullDayTimeForDaysBetweenHeartbeats(prevHeartbeatTime, currHeartbeatTime, weekStart);
    }

    /// <summary>
    /// Calculates and adds passed time between heartbeats to the given WeeklyVpnUse dictionaries
    /// assuming heartbeat dates are in different days but adds a full day for each day between them
    /// that belongs to the same week as the later heartbeat.
    /// </summary>
    /// <param name="weeklyVpnUse">Object to be updated.</param>
    /// <param name="prevHeartbeatTime">Earlier heartbeat time.</param>
    /// <param name="currHeartbeatTime">Later heartbeat time.</param>
    /// <param name="weekStart">Day of the week to be considered as the first day of the week.</param>
    private static void AddFullDayTimeForDaysBetweenHeartbeats(
        this WeeklyVpnUse weeklyVpnUse,
        DateTime prevHeartbeatTime,
        DateTime currHeartbeatTime,
        DayOfWeek weekStart)
    {
        {
            // The loop starts at 1 and stops before daysDifference, so only strictly intermediate
            // days get 24 hours. For example, Monday to Thursday fills Tuesday and Wednesday.
            int daysDifference = (currHeartbeatTime.Date - prevHeartbeatTime.Date).Days;
            for (int daysToAdd = 1; daysToAdd < daysDifference; daysToAdd++)
            {
                DateTime day = prevHeartbeatTime.AddDays(daysToAdd);
                // Days falling in an earlier week than the later heartbeat are skipped, because
                // the buckets are keyed only by weekday.
                if (DateTimeExtension.IsSameWeekAs(day, currHeartbeatTime, weekStart))
                {
                    weeklyVpnUse.VpnOn[day.DayOfWeek] += TimeSpan.FromDays(1);
                }
            }
        }
    }
}
