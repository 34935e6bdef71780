/*
 * Defines the JSON request body for fetching SDK configuration, which adds only a required
 * config-specific respond_with section.
 */
using System.Diagnostics.CodeAnalysis;
using System.Text.Json.Serialization;
using BrareVan.BrazeWrapper.Models.Abstract;
using BrareVan.BrazeWrapper.Models.Misc;

namespace BrareVan.BrazeWrapper.Models.Requests;

internal record SdkConfigRequestPayload : BaseSdkRequestPayload
{
    [JsonPropertyName("respond_with")]
    public required RespondWithConfigPayload RespondWith { get; set; }
}
