using ThreatProtectionService.Core.Interfaces;
using System.Diagnostics;

namespace ThreatProtectionService.Infrastructure.Helpers;

public class HealthStatisticsProvider : IHealthStatisticsProvider
{
    public int ProcessUptimeInMinutes()
    {
        try
        {
            var uptime = DateTime.Now - Process.GetCurrentProcess().StartTime;

            return (int)uptime.TotalMinutes;
        }
        catch (Exception)
        {
            // -1 marks an unreadable uptime instead of an exception.
            return -1;
        }
    }

    public int OsUptimeInMinutes(int environmentTickCount)
    {
        try
        {
            var tickCount = TimeSpan.FromMilliseconds(ConvertEnvTickCountToUint(environmentTickCount)).TotalMinutes;

            return (int)tickCount;
        }
        catch (Exception)
        {
            return -1;
        }
    }

    /// <summary>
    /// Environment.TickCount turns negative after about 24.9 days; adding 2^32 restores the
    /// unsigned millisecond count, e.g. -1 becomes 4294967295 ms, about 71582 minutes.
    /// </summary>
    private static uint ConvertEnvTickCountToUint(int tickCountInt)
    {
        // If the value of `tickCountInt` is negative, interpret it as an unsigned integer by reinterpreting its binary representation.
        // This will "cast" it to an equivalent unsigned integer value.
        return tickCountInt < 0 ? (uint)(4294967296 + tickCountInt) : (uint)tickCountInt;
    }
}
