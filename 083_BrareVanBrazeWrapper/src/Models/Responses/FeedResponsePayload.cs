namespace BrareVan.BrazeWrapper.Models.Responses;

using System.Text.Json.Serialization;
using BrareVan.BrazeWrapper.Models.Abstract;
using BrareVan.BrazeWrapper.Models.Responses.Data;

/// <summary>
/// Payload representing a response for feed.
/// </summary>
internal record FeedResponsePayload : BaseHttpResponsePayload
{
    /// <summary>
    /// Gets or sets the feed items.
    /// </summary>
    [JsonPropertyName("feed")]
    public FeedItemPayload[] Feed { get; set; } = [];
}
