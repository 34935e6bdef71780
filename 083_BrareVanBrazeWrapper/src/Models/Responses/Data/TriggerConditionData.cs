/*
 * Describes one trigger condition as a list of app ids plus a condition type read through its
 * converter; missing keys leave an empty array and Unknown.
 */
using System;
using System.Text.Json.Serialization;
using BrareVan.BrazeWrapper.Models.Converters;
using BrareVan.BrazeWrapper.Models.Types;

namespace BrareVan.BrazeWrapper.Models.Responses.Data
{
    internal record TriggerConditionData
    {
        [JsonPropertyName("app_ids")]
        public string[] AppIds { get; set; } = Array.Empty<string>();

        [JsonPropertyName("type")]
        [JsonConverter(typeof(TriggerConditionTypeConverter))]
        public TriggerConditionType Type { get; set; } = TriggerConditionType.Unknown;
    }
}
