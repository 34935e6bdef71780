/*
 * Maps one push notification action button from JSON, and the "a" value is turned into a
 * PushActionType through a custom converter.
 */
using BrareVan.BrazeWrapper.Models.Converters;
using BrareVan.BrazeWrapper.Models.Types;
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace BrareVan.BrazeWrapper.Models.Responses.Data;

internal record PushActionButtonPayload
{
    /// <summary>
    /// Stays None when "a" is absent.
    /// </summary>
    [JsonPropertyName("a")]
    [JsonConverter(typeof(PushActionTypeConverter))]
    public PushActionType Type { get; set; } = PushActionType.None;

    [JsonPropertyName("title")]
    public string Title { get; set; } = string.Empty;

    [JsonPropertyName("action")]
    public string Action { get; set; } = string.Empty;

    /// <summary>
    /// Has no initializer, so Url stays null when "u" is missing.
    /// </summary>
    [JsonPropertyName("u")]
#pragma warning disable CS8618
    public Uri Url { get; set; }
#pragma warning restore CS8618
}
