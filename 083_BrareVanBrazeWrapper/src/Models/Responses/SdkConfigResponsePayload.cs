namespace BrareVan.BrazeWrapper.Models.Responses;

using System.Text.Json.Serialization;
using BrareVan.BrazeWrapper.Models.Abstract;
using BrareVan.BrazeWrapper.Models.Responses.Data;

/// <summary>
/// Payload representing a response for SDK config.
/// </summary>
internal record SdkConfigResponsePayload : BaseHttpResponsePayload
{
    /// <summary>
    /// Gets or sets the config model.
    /// </summary>
    [JsonPropertyName("config")]
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public SdkConfigPayload? Config { get; set; }
}
