using System;
using System.Text.Json.Serialization;
using BrareVan.BrazeWrapper.Models.Abstract;
using BrareVan.BrazeWrapper.Models.Converters;
using BrareVan.BrazeWrapper.Models.Responses.Data;

namespace BrareVan.BrazeWrapper.Models.Responses;

/// <summary>
/// Card synchronization HTTP response payload.
/// </summary>
internal record CardSyncResponsePayload : BaseHttpResponsePayload
{
    /// <summary>
    /// Gets or sets cards.
    /// </summary>
    [JsonPropertyName("cards")]
    public CardsPayload[] Cards { get; set; } = Array.Empty<CardsPayload>();

    /// <summary>
    /// Gets or sets the last time a full-synchronization occurred.
    /// </summary>
    [JsonPropertyName("last_full_sync_at")]
    [JsonConverter(typeof(UnixSecondsToDateTimeOffsetConverter))]
    public DateTimeOffset LastFullSyncAt { get; set; } = DateTimeOffset.MinValue;

    /// <summary>
    /// Gets or sets the timestamp of the last time a card was updated in the SDK Cache.
    /// </summary>
    [JsonPropertyName("last_card_updated_at")]
    [JsonConverter(typeof(UnixSecondsToDateTimeOffsetConverter))]
    public DateTimeOffset LastCardUpdatedAt { get; set; } = DateTimeOffset.MinValue;

    /// <summary>
    /// Gets or sets whether the sync is a Full Sync request. This means that all of the user's cards should be returned.
    /// </summary>
    [JsonPropertyName("full_sync")]
    public bool IsFullSync { get; set; }
}
