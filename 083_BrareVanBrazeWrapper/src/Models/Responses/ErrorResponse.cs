namespace BrareVan.BrazeWrapper.Models.Responses;

using System.Text.Json.Serialization;
using BrareVan.BrazeWrapper.Models.Abstract;

/// <summary>
/// Payload representing an error response from the client.
/// </summary>
internal record ErrorResponse : BaseHttpResponsePayload
{
    /// <summary>
    /// Gets or sets the error details.
    /// </summary>
    [JsonPropertyName("error")]
    public string Error { get; set; } = string.Empty;
}
