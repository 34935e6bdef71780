/*
 * Describes the client device as a JSON object with snake_case names fixed by JsonPropertyName;
 * all seven members are required, so an initializer must set each one.
 */
using System;
using System.Text.Json.Serialization;
using BrareVan.BrazeWrapper.Models.Converters;
using BrareVan.BrazeWrapper.Models.Types;

namespace BrareVan.BrazeWrapper.Models.Misc;

internal record DeviceInformationPayload
{
    [JsonPropertyName("browser")]
    public required string BrowserName { get; init; }

    [JsonPropertyName("browser_version")]
    public required string BrowserVersion { get; init; }

    [JsonPropertyName("os_version")]
    public required string OsVersion { get; init; }

    /// <summary>
    /// Goes through ResolutionConverter rather than default object serialization, and unlike the
    /// other members it has a setter, so it can change after creation.
    /// </summary>
    [JsonPropertyName("resolution")]
    [JsonConverter(typeof(ResolutionConverter))]
    public required Resolution DisplayResolution { get; set; }

    [JsonPropertyName("locale")]
    public required string Locale { get; init; }

    [JsonPropertyName("time_zone")]
    public required string TimeZone { get; init; }

    [JsonPropertyName("user_agent")]
    public required string UserAgent { get; init; }
}
