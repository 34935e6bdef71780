/*
 * Defines the JSON request body for a template request, pairing a respond_with section with a
 * required template payload.
 */
using System.Diagnostics.CodeAnalysis;
using System.Text.Json.Serialization;
using BrareVan.BrazeWrapper.Models.Abstract;
using BrareVan.BrazeWrapper.Models.Misc;

namespace BrareVan.BrazeWrapper.Models.Requests;

internal record TemplateRequestPayload : BaseSdkRequestPayload
{
    /// <summary>
    /// This uses the same RespondWithPayload type as the event request.
    /// </summary>
    [JsonPropertyName("respond_with")]
    public required RespondWithPayload RespondWith { get; set; }

    [JsonPropertyName("template")]
    public required TemplatePayload Template { get; set; }
}
