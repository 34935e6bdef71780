/*
 * Defines a deserialization target for one trigger entry in a response. Defaults on the members
 * keep it usable when keys are missing from the JSON.
 */
using System.Diagnostics.CodeAnalysis;
using System.Text.Json.Serialization;
using BrareVan.BrazeWrapper.Models.Converters;

namespace BrareVan.BrazeWrapper.Models.Responses.Data;

internal record TriggersPayload
{
    /// <summary>
    /// If "data" is absent, this stays an empty TriggerData instead of null.
    /// </summary>
    [JsonPropertyName("data")]
    public TriggerData Data { get; set; } = new TriggerData();

    /// <summary>
    /// Delay and EndTime are nullable, so a missing key stays null instead of becoming zero.
    /// </summary>
    [JsonPropertyName("delay")]
    [JsonConverter(typeof(DoubleSecondsToTimeSpanConverter))]
    public TimeSpan? Delay { get; set; }

    [JsonPropertyName("end_time")]
    [JsonConverter(typeof(UnixSecondsToDateTimeOffsetConverter))]
    public DateTimeOffset? EndTime { get; set; }

    [JsonPropertyName("id")]
    public string Id { get; set; } = string.Empty;

    [JsonPropertyName("priority")]
    public long Priority { get; set; }

    [JsonPropertyName("re_eligibility")]
    public double ReEligibility { get; set; }

    /// <summary>
    /// If "start_time" is absent, this keeps the UtcNow value captured when the object was created.
    /// </summary>
    [JsonPropertyName("start_time")]
    [JsonConverter(typeof(UnixSecondsToDateTimeOffsetConverter))]
    public DateTimeOffset StartTime { get; set; } = DateTimeOffset.UtcNow;

    /// <summary>
    /// If "trigger_condition" is absent, this defaults to an empty array, so enumerating it never
    /// meets null.
    /// </summary>
    [JsonPropertyName("trigger_condition")]
    public TriggerConditionData[] Conditions { get; set; } = Array.Empty<TriggerConditionData>();

    [JsonPropertyName("type")]
    public string Type { get; set; } = string.Empty;
}
