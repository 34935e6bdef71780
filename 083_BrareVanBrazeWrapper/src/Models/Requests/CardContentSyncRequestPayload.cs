/*
 * Defines the JSON request body for a card content sync. It adds device details, a user id and two
 * timestamps to the shared base payload, and all four must be set when the object is built.
 */
using System.Diagnostics.CodeAnalysis;
using System.Text.Json.Serialization;
using BrareVan.BrazeWrapper.Models.Abstract;
using BrareVan.BrazeWrapper.Models.Converters;
using BrareVan.BrazeWrapper.Models.Misc;

namespace BrareVan.BrazeWrapper.Models.Requests;

internal record CardContentSyncRequestPayload : BaseSdkRequestPayload
{
    [JsonPropertyName("device")]
    public required DeviceInformationPayload DeviceInformation { get; init; }

    /// <summary>
    /// UserId has a setter, unlike the other members, so it can still be changed after
    /// construction.
    /// </summary>
    [JsonPropertyName("user_id")]
    public required string UserId { get; set; }

    /// <summary>
    /// Both timestamps are written through the attached converter instead of the default
    /// DateTimeOffset format.
    /// </summary>
    [JsonPropertyName("last_full_sync_at")]
    [JsonConverter(typeof(UnixSecondsToDateTimeOffsetConverter))]
    public required DateTimeOffset LastFullSyncAt { get; init; }

    [JsonPropertyName("last_card_updated_at")]
    [JsonConverter(typeof(UnixSecondsToDateTimeOffsetConverter))]
    public required DateTimeOffset LastCardUpdatedAt { get; init; }
}
