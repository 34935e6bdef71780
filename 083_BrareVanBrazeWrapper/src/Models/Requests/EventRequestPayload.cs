/*
 * Defines the JSON request body for sending events. It carries an untyped event array, and device
 * and attribute sections that are optional.
 */
using System.Diagnostics.CodeAnalysis;
using System.Text.Json.Serialization;
using BrareVan.BrazeWrapper.Models.Abstract;
using BrareVan.BrazeWrapper.Models.Misc;

namespace BrareVan.BrazeWrapper.Models.Requests;

internal record EventRequestPayload : BaseSdkRequestPayload
{
    [JsonPropertyName("respond_with")]
    public required RespondWithPayload RespondWith { get; set; }

    /// <summary>
    /// Declared as object, so System.Text.Json writes each element by its runtime type.
    /// </summary>
    [JsonPropertyName("events")]
    public required object[] Events { get; set; }

    /// <summary>
    /// When this is null, the "device" key is left out entirely instead of being written as null.
    /// </summary>
    [JsonPropertyName("device")]
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public DeviceInformationPayload? DeviceInformation { get; set; }

    [JsonPropertyName("attributes")]
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public UserAttributesPayload? UserAttributes { get; set; }
}
