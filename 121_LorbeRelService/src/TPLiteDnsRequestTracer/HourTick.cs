/*
 * Truncates a DateTime to the start of its UTC hour and keeps the ticks, so 14:37:12 UTC becomes
 * 14:00:00 UTC.
 */
using System;

namespace LorbeRel.Service.TPLiteDnsRequestTracer;

public struct HourTick
{
    private HourTick(long ticks)
    {
        Ticks = ticks;
    }

    public long Ticks { get; }
    
    public static HourTick FromDateTime(in DateTime value)
    {
        var utcTime = value.ToUniversalTime();
        
        var ticksValue = new DateTime(utcTime.Year, utcTime.Month, utcTime.Day, utcTime.Hour, 0, 0, DateTimeKind.Utc).Ticks;
        return new HourTick(ticksValue);
    }
}
