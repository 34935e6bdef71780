namespace BrareVan.BrazeWrapper.Models.Responses;

using System.Text.Json.Serialization;
using BrareVan.BrazeWrapper.Models.Abstract;
using BrareVan.BrazeWrapper.Models.Responses.Data;

/// <summary>
/// Payload representing a response from Triggers Endpoint.
/// </summary>
internal record TriggersResponsePayload : BaseHttpResponsePayload
{
    /// <summary>
    /// Gets or sets the triggers.
    /// </summary>
    [JsonPropertyName("triggers")]
    public TriggersPayload[] Triggers { get; set; } = [];
}
