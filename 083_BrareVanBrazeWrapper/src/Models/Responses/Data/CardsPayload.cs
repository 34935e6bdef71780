/*
 * Maps one content card from JSON with abbreviated keys onto named properties through
 * System.Text.Json attributes. Type and both timestamps pass through custom converters, and
 * properties whose key is missing keep the defaults set here.
 */
using BrareVan.BrazeWrapper.Models.Converters;
using BrareVan.BrazeWrapper.Models.Types;
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace BrareVan.BrazeWrapper.Models.Responses.Data;

internal record CardsPayload
{
    [JsonPropertyName("id")]
#pragma warning disable CS8618
    public string Id { get; set; } = string.Empty;
#pragma warning restore CS8618

    /// <summary>
    /// Stays Control when "tp" is absent.
    /// </summary>
    [JsonPropertyName("tp")]
    [JsonConverter(typeof(ContentCardTypeConverter))]
    public ContentCardType Type { get; set; } = ContentCardType.Control;

    [JsonPropertyName("tt")]
#pragma warning disable CS8618
    public string Title { get; set; } = string.Empty;
#pragma warning restore CS8618

    /// <summary>
    /// Link, like Image below, has no initializer, so it stays null when its key is missing even
    /// though its type is non-nullable.
    /// </summary>
    [JsonPropertyName("u")]
#pragma warning disable CS8618
    public Uri Link { get; set; }
#pragma warning restore CS8618

    [JsonPropertyName("ds")]
    public string Description { get; set; } = string.Empty;

    [JsonPropertyName("dm")]
    public string LinkText { get; set; } = string.Empty;

    /// <summary>
    /// A missing "ar" gives 1, while an explicit JSON null gives null.
    /// </summary>
    [JsonPropertyName("ar")]
    public double? AspectRatio { get; set; } = 1;

    [JsonPropertyName("i")]
#pragma warning disable CS8618
    public Uri Image { get; set; }
#pragma warning restore CS8618

    [JsonPropertyName("v")]
    public bool Viewed { get; set; }

    [JsonPropertyName("r")]
    public bool Removed { get; set; }

    /// <summary>
    /// Left at MinValue when "ca" is absent, and ExpiresAt below does the same for "ea".
    /// </summary>
    [JsonPropertyName("ca")]
    [JsonConverter(typeof(UnixSecondsToDateTimeOffsetConverter))]
    public DateTimeOffset CreatedAt { get; set; } = DateTimeOffset.MinValue;

    [JsonPropertyName("p")]
    public bool Pinned { get; set; }

    [JsonPropertyName("cl")]
    public bool Clicked { get; set; }

    [JsonPropertyName("ea")]
    [JsonConverter(typeof(UnixSecondsToDateTimeOffsetConverter))]
    public DateTimeOffset ExpiresAt { get; set; } = DateTimeOffset.MinValue;

    /// <summary>
    /// Keeps each extra as a raw JsonElement so values of any JSON type can be read later.
    /// </summary>
    [JsonPropertyName("e")]
    public Dictionary<string, JsonElement> Extras { get; set; } = [];
}
