using System;
using BrareVan.BrazeWrapper.Models.Converters;
using System.Text.Json.Serialization;

namespace BrareVan.BrazeWrapper.Models.Responses.Data;

/// <summary>
/// Property initializers act as defaults when the server omits a field: a 10 second minimum wait, a
/// 5 minute maximum and a scale factor of 3, with both durations read from millisecond numbers.
/// </summary>
internal record RequestBackoffConfig
{
    /// <summary>
    /// The maximum amount of time that requests will wait due to back off
    /// </summary>
    [JsonPropertyName("max_sleep_duration_ms")]
    [JsonConverter(typeof(MilliSecondsToTimeSpanConverter))]
    public TimeSpan MaxSleepDuration { get; set; } = TimeSpan.FromMinutes(5);

    /// <summary>
    /// The minimum amount of time that requests will wait due to back off
    /// </summary>
    [JsonPropertyName("min_sleep_duration_ms")]
    [JsonConverter(typeof(MilliSecondsToTimeSpanConverter))]
    public TimeSpan MinSleepDuration { get; set; } = TimeSpan.FromSeconds(10);

    /// <summary>
    /// The rate at which request wait times increase due to repeated failing requests
    /// </summary>
    [JsonPropertyName("scale_factor")]
    public double ScaleFactor { get; set; } = 3;
}
