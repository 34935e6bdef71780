/*
 * Holds the common fields of SDK request bodies, each serialized to JSON under a fixed snake_case
 * name and chained onto the base request payload. The two optional fields are left out of the JSON
 * when null. A protected copy constructor copies every field after the base copy, so derived
 * records and with-expressions keep all values.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json.Serialization;

using BrareVan.BrazeWrapper.Models.Converters;

namespace BrareVan.BrazeWrapper.Models.Abstract;

internal abstract record BaseSdkRequestPayload : BaseHttpRequestPayload
{
    [JsonPropertyName("api_key")]
    public required string ApiKey { get; init; }

    [JsonPropertyName("time")]
    [JsonConverter(typeof(UnixSecondsToDateTimeOffsetConverter))]
    public required DateTimeOffset Timestamp { get; init; }

    [JsonPropertyName("device_id")]
    public required Guid DeviceId { get; init; }

    [JsonPropertyName("sdk_version")]
    public required Version SdkVersion { get; init; }

    [JsonPropertyName("app_version")]
    public required string AppVersion { get; init; }

    [JsonPropertyName("app_version_code")]
    public required Version AppBuildVersion { get; init; }

    /// <summary>
    /// Null leaves the key out of the JSON entirely instead of writing "sdk_metadata": null.
    /// </summary>
    [JsonPropertyName("sdk_metadata")]
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public string[]? SdkMetadata { get; set; }

    [JsonPropertyName("sdk_flavor")]
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public string? SdkFlavour { get; set; }

    protected BaseSdkRequestPayload()
    {
    }

    /// <summary>
    /// SetsRequiredMembers lets this constructor run without an object initializer for the required
    /// properties, since it assigns all of them.
    /// </summary>
    [SetsRequiredMembers]
    protected BaseSdkRequestPayload(BaseSdkRequestPayload original)
        : base(original)
    {
        ApiKey = original.ApiKey;
        Timestamp = original.Timestamp;
        DeviceId = original.DeviceId;
        SdkVersion = original.SdkVersion;
        AppVersion = original.AppVersion;
        AppBuildVersion = original.AppBuildVersion;
        // Only the array reference is copied, so both records share one array and element changes
        // show in each.
        SdkMetadata = original.SdkMetadata;
        SdkFlavour = original.SdkFlavour;
    }
}
