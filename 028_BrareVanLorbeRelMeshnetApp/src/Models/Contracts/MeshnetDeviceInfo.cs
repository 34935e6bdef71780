using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.Meshnet.App.Models.Contracts;

/// <summary>
/// Get response from this model class with peer's public key from Endpoint.
/// </summary>
internal class MeshnetDeviceInfo
{
    /// <summary>
    /// The unique key for device in meshnet.
    /// </summary>
    [JsonPropertyName("public_key")]
    public string PublicKey { get; set; } = string.Empty;

    /// <summary>
    /// The unique key for device identification in meshnet.
    /// </summary>
    [JsonPropertyName("hardware_identifier")]
    public string HardwareIdentifier { get; set; } = string.Empty;

    /// <summary>
    /// The operational system where the meshnet is running on.
    /// </summary>
    [JsonPropertyName("os")]
    public string Os { get; set; } = string.Empty;

    /// <summary>
    /// The operational system version.
    /// </summary>
    [JsonPropertyName("os_version")]
    public string OsVersion { get; set; } = string.Empty;

    /// <summary>
    /// The key used for peer discovery.
    /// </summary>
    [JsonPropertyName("discovery_key")]
    public string DiscoveryKey { get; set; } = string.Empty;

    /// <summary>
    /// Gets a value indicating whether the device supports traffic routing.
    /// </summary>
    [JsonPropertyName("traffic_routing_supported")]
    public bool IsTrafficRoutingSupported { get; set; } = false;

    /// <summary>
    /// Gets a value indicating whether the device supports local network access.
    /// </summary>
    [JsonPropertyName("local_network_access_supported")]
    public bool IsLocalNetworkAccessSupported { get; set; } = false;

    /// <summary>
    /// Like the other strings, the relay address defaults to empty rather than null, so a response
    /// without this key still gives a usable empty string.
    /// </summary>
    [JsonPropertyName("relay_address")]
    public string RelayAddress { get; set; } = string.Empty;
}
