using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.Family.Api;

internal sealed record DeviceRegistrationRequest(
    [property: JsonPropertyName("hardware_identifier")]
    string HardwareIdentifier,
    [property: JsonPropertyName("os")]
    string Os,
    [property: JsonPropertyName("type")]
    string Type,
    [property: JsonPropertyName("name")]
    string Name);

internal sealed record DeviceContract(
    [property: JsonPropertyName("uuid")]
    string? Uuid);
