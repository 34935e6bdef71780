namespace BrareVan.BrazeWrapper.Models.Responses;

using System.Text.Json.Serialization;
using BrareVan.BrazeWrapper.Models.Abstract;
using BrareVan.BrazeWrapper.Models.Responses.Data;

/// <summary>
/// Payloads representing a response for template.
/// </summary>
internal record TemplateResponsePayload : BaseHttpResponsePayload
{
    /// <summary>
    /// Gets or sets the templated message.
    /// </summary>
    [JsonPropertyName("templated_message")]
    public TemplatedMessagePayload TemplatedMessage { get; set; } = new();
}
