/*
 * Data shapes for JSON referrer records and for per-category lists of referrer URLs. Deserializing
 * with System.Text.Json fails when a property marked JsonRequired is missing from the JSON.
 */
using System;
using System.Text.Json.Serialization;

namespace ThreatProtection.Wrapper.Contracts.WebMonitor;

public class WrapperReferrer
{
    [JsonRequired]
    public string Referer { get; set; }

    [JsonRequired]
    public int RefererId { get; set; }

    public int FilterState { get; set; }

    public int BlockedCount { get; set; }

    public int AllowedCount { get; set; }

    public int StatsBlockCount { get; set; }

    public long Timestamp { get; set ; }

    /// <summary>
    /// Starts as an empty array, so readers get no null when the JSON leaves this property out.
    /// </summary>
    public int[] DisabledCategories { get; set; } = Array.Empty<int>();
}

public class WrapperReferrerInfo
{
    [JsonRequired]
    public string Category { get; set; }
    /// <summary>
    /// Starts as an empty array when the JSON has no Urls property.
    /// </summary>
    public WrapperUrlInfo[] Urls { get; set; } = Array.Empty<WrapperUrlInfo>();
}
