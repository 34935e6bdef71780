/*
 * Turns the recorded VPN heartbeats into per-weekday connected time for last week and this week.
 * It queries all heartbeats, maps them into the given time zone, and splits them into previous
 * week, this week and the rest. Each week is then summed, starting from the last heartbeat seen
 * before that week so that a connection already running at its start is counted.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.Connection.VpnStateHeartbeat.Contracts.Exceptions;
using BrareVan.LorbeRel.Connection.VpnStateHeartbeat.Contracts.Data;
using BrareVan.LorbeRel.Connection.VpnStateHeartbeat.Contracts.Messages;
using BrareVan.LorbeRel.Vpn.Statistics.Data;
using BrareVan.LorbeRel.Vpn.Statistics.Extensions;
using BrareVan.LorbeRel.Vpn.Statistics.Interfaces;
using BrareVan.LorbeRel.Vpn.Statistics.Mappers;
using BrareVan.LorbeRel.Vpn.Statistics.Utils;

namespace BrareVan.LorbeRel.Vpn.Statistics;

internal sealed class VpnStatisticsProducer: IVpnStatisticsProducer
{
    private readonly IQuery _query;

    public VpnStatisticsProducer(IQuery query)
    {
        _query = query;
    }

    public async Task<VpnUse> GetVpnUse(DateTime now, DayOfWeek weekStart, TimeZoneInfo timezone)
    {
        // Pipe failures are converted by VpnStateHeartbeatQueryException.FromPipeError.
        var query =
            await _query.Query<VpnStateHeartbeatsQuery,
                    VpnStateHeartbeatDto[]>(new VpnStateHeartbeatsQuery(),
                VpnStateHeartbeatQueryException.FromPipeError);

        var groups = VpnStateHeartbeatUtils.GroupHeartbeats(VpnStateHeartbeatMapper.Map(query, timezone), now,
            weekStart);

        var lastWeek = BuildWeeklyVpnUse(groups.PreviousWeek, groups.Rest.LastOrDefault(),
            now.GetDayInLatestWeek(weekStart).AddTicks(-1), weekStart);
        // If the previous week has no heartbeats, the carried-in state falls back to the last
        // heartbeat before it.
        var thisWeek = BuildWeeklyVpnUse(groups.ThisWeek, groups.PreviousWeek.LastOrDefault() ?? groups.Rest.LastOrDefault(), now, weekStart);
        return new VpnUse(lastWeek, thisWeek);
    }

    private static WeeklyVpnUse BuildWeeklyVpnUse(VpnStateHeartbeat[] heartbeatsOrderedByTimestamp,
        VpnStateHeartbeat? prevHeartbeat, DateTime weekReached, DayOfWeek weekStart)
    {
        // All seven weekdays start at zero, so days without heartbeats still appear.
        var weekUse =
            new WeeklyVpnUse(Enum.GetValues<DayOfWeek>().ToDictionary((day) => day, (_) => TimeSpan.Zero));

        foreach (var item in heartbeatsOrderedByTimestamp)
        {
            // Time counts only for gaps that begin at a Connected heartbeat; a null start is
            // treated as not connected. For Connected at 10:00, Disconnected at 12:00 and
            // Connected at 15:00, the 10–12 gap is counted and the 12–15 gap is skipped.
            if (prevHeartbeat?.VpnState is not VpnState.Connected)
            {
                prevHeartbeat = item;
                continue;
            }

            weekUse.AddTimePassedBetweenHeartbeats(prevHeartbeat, item, weekStart);

            prevHeartbeat = item;
        }

        // A week ending while connected is closed with a synthetic Connected heartbeat at
        // weekReached. Continuing the example with weekReached at 16:00, the 15–16 gap is also
        // counted.
        if (prevHeartbeat?.VpnState is VpnState.Connected)
        {
            weekUse.AddTimePassedBetweenHeartbeats(prevHeartbeat,
                new VpnStateHeartbeat(VpnState.Connected, weekReached), weekStart);
        }

        return weekUse;
    }
}
