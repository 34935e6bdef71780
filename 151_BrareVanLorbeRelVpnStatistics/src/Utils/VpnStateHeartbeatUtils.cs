namespace BrareVan.LorbeRel.Vpn.Statistics.Utils;

using System;
using System.Linq;
using BrareVan.LorbeRel.Vpn.Statistics.Const;
using global::LorbeRel.Shared;
using BrareVan.LorbeRel.Vpn.Statistics.Data;
using BrareVan.LorbeRel.Vpn.Statistics.Extensions;

/// <summary>
/// Utility class that groups heartbeats.
/// </summary>
internal static class VpnStateHeartbeatUtils
{
    /// <summary>
    /// Groups vpn state heartbeats into this week's, the previous week's and older heartbeats.
    /// </summary>
    /// <param name="heartbeats">Vpn state heartbeats to be grouped.</param>
    /// <param name="now">A point of time which defined latest time for
    /// a heartbeat to be taken into consideration. So if there are
    /// heartbeats from now + 2days, they won't be taken into consideration.
    /// </param>
    /// <param name="weekStart">First day of week.</param>
    /// <returns>The grouped heartbeats ordered by timestamp.</returns>
    public static VpnStateHeartbeatsOrderedByTimestamp GroupHeartbeats(
        VpnStateHeartbeat[] heartbeats,
        DateTime now,
        DayOfWeek weekStart)
    {
        // Heartbeats later than now are dropped, and the rest are sorted so that index splits keep
        // their time order.
        VpnStateHeartbeat[] orderedHeartbeatsByTimestamp = heartbeats
            .Where(x => x.TimestampLocalTime <= now)
            .OrderBy(x => x.TimestampLocalTime)
            .ToArray();

        VpnStateHeartbeat[] heartbeatsOlderThanPrevWeek = Array.Empty<VpnStateHeartbeat>();
        VpnStateHeartbeat[] prevWeekHeartbeats = Array.Empty<VpnStateHeartbeat>();
        VpnStateHeartbeat[] heartbeatsNewerThanPrevWeek = Array.Empty<VpnStateHeartbeat>();

        // Everything before the first heartbeat of this week is older data. The part from that
        // index on becomes the newer set.
        int? firstHeartbeatIndex = GetIndexFirstHeartbeatOfWeek(orderedHeartbeatsByTimestamp, now, weekStart);

        if (firstHeartbeatIndex.HasValue)
        {
            (heartbeatsNewerThanPrevWeek, heartbeatsOlderThanPrevWeek) =
                orderedHeartbeatsByTimestamp.SplitBefore(firstHeartbeatIndex.Value);
        }
        else
        {
            // With no heartbeat in this week, all the ordered heartbeats are passed on so that the
            // previous week can still be found among them.
            heartbeatsNewerThanPrevWeek = orderedHeartbeatsByTimestamp;
        }

        // The second search runs only on the newer part, using a date seven days back. Its split
        // separates the previous week from this week.
        int? firstHeartbeatIndexPreviousWeek = GetIndexFirstHeartbeatOfWeek(
            heartbeatsNewerThanPrevWeek,
            now.AddDays(-TimeConsts.DaysInWeek),
            weekStart);

        if (firstHeartbeatIndexPreviousWeek.HasValue)
        {
            (heartbeatsNewerThanPrevWeek, prevWeekHeartbeats) =
                heartbeatsNewerThanPrevWeek.SplitBefore(firstHeartbeatIndexPreviousWeek.Value);
        }

        return new VpnStateHeartbeatsOrderedByTimestamp(
            heartbeatsOlderThanPrevWeek,
            prevWeekHeartbeats,
            heartbeatsNewerThanPrevWeek);
    }

    /// <summary>
    /// Returns an index in orderedHistoryByTimestamp where the first heartbeat of the week the anyDateInWeek belongs to.
    /// </summary>
    /// <param name="orderedHistoryByTimestamp">VPN state heartbeats to look in.</param>
    /// <param name="anyDateInWeek">Any date in the week the index is searched for.</param>
    /// <param name="weekStart">First day of the week.</param>
    /// <returns>An index in orderedHistoryByTimestamp containing the first heartbeat of the
    /// week the anyDateInWeek belongs to. Returns null of no matching heartbeat exists. </returns>
    public static int? GetIndexFirstHeartbeatOfWeek(
        VpnStateHeartbeat[] orderedHistoryByTimestamp,
        DateTime anyDateInWeek,
        DayOfWeek weekStart)
    {
        // An empty array gives -1 here. That value is never used, because the check below returns
        // first.
        var lastIndex = orderedHistoryByTimestamp.Length - 1;

        if (orderedHistoryByTimestamp.IsNullOrEmpty())
        {
            return null;
        }

        var searchDay = anyDateInWeek.GetDayInLatestWeek(weekStart).Date;

        var index = 0;

        // Scans backwards for the last heartbeat dated before the week's start day. The index just
        // after it is the first candidate for this week.
        for (var i = lastIndex; i >= 0; i--)
        {
            if (orderedHistoryByTimestamp[i].TimestampLocalTime.Date <= searchDay.AddDays(-1))
            {
                // When the match is the final element, no later element exists, so the index stays
                // on it and the week check below rejects it.
                index = i < lastIndex ? i + 1 : i;
                break;
            }
        }

        // If nothing earlier was found, index stays 0. The week check then decides whether the
        // first heartbeat belongs to the searched week.
        var isIndexSameWeek = orderedHistoryByTimestamp[index]
                              .TimestampLocalTime
                              .IsSameWeekAs(searchDay, weekStart);

        return isIndexSameWeek ? index : null;
    }
}
