/*
 * Holds the family feature switch and three timing settings as plain integers that configuration
 * binding can fill, and exposes each one as a TimeSpan for callers. The constructor seeds the
 * integers from the default TimeSpans, so a key missing from the "Family" section keeps its
 * default. Each TimeSpan getter converts its integer and passes it through Or together with the
 * matching default.
 */
using System.ComponentModel.DataAnnotations;

namespace BrareVan.LorbeRel.Family.Models;

// A non-positive value from configuration falls back to its default.
internal class FamilyFeatureConfig
{
    public const string SectionName = "Family";

    public static readonly TimeSpan DefaultInstantEventRetryInterval = TimeSpan.FromMinutes(1);

    public static readonly TimeSpan DefaultAggregatedEventSendInterval = TimeSpan.FromHours(1);

    public static readonly TimeSpan DefaultEventRetention = TimeSpan.FromDays(30);

    public FamilyFeatureConfig()
    {
        // Seeds 60 seconds, 3600 seconds and 30 days; the casts are exact because each default is
        // a whole number of its unit.
        InstantEventRetryIntervalSeconds = (int)DefaultInstantEventRetryInterval.TotalSeconds;
        AggregatedEventSendIntervalSeconds = (int)DefaultAggregatedEventSendInterval.TotalSeconds;
        EventRetentionDays = (int)DefaultEventRetention.TotalDays;
    }

    public bool IsFamilyEnabled { get; set; }

    public int InstantEventRetryIntervalSeconds { get; set; }

    public int AggregatedEventSendIntervalSeconds { get; set; }

    public int EventRetentionDays { get; set; }

    public TimeSpan InstantEventRetryInterval
    {
        get
        {
            TimeSpan interval = TimeSpan.FromSeconds(InstantEventRetryIntervalSeconds);
            return Or(interval, DefaultInstantEventRetryInterval);
        }
    }

    public TimeSpan AggregatedEventSendInterval
    {
        get
        {
            TimeSpan interval = TimeSpan.FromSeconds(AggregatedEventSendIntervalSeconds);
            return Or(interval, DefaultAggregatedEventSendInterval);
        }
    }

    public TimeSpan EventRetention
    {
        get
        {
            TimeSpan retention = TimeSpan.FromDays(EventRetentionDays);
            return Or(retention, DefaultEventRetention);
        }
    }

    /// <summary>
    /// Worked example: EventRetentionDays of 7 gives 7 days, while 0 or -3 gives the 30-day
    /// default.
    /// </summary>
    private static TimeSpan Or(in TimeSpan configured, in TimeSpan fallback) =>
        configured > TimeSpan.Zero ? configured : fallback;
}
