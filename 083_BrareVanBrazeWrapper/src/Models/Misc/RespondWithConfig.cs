/*
 * Holds a config time that UnixSecondsToDateTimeOffsetConverter maps between its JSON value and a
 * DateTimeOffset.
 */
using System;
using System.Text.Json.Serialization;
using BrareVan.BrazeWrapper.Models.Converters;

namespace BrareVan.BrazeWrapper.Models.Misc;

internal record RespondWithConfig
{
    [JsonPropertyName("config_time")]
    [JsonConverter(typeof(UnixSecondsToDateTimeOffsetConverter))]
    public required DateTimeOffset ConfigTime { get; set; }
}
