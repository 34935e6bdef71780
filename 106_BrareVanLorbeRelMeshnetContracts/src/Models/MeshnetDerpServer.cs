using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.Meshnet.Contracts.Models;

/// <summary>
/// A DERP relay server listed in the mesh map.
/// </summary>
public class MeshnetDerpServer
{
    [JsonPropertyName("region_code")]
    public string RegionCode { get; set; } = string.Empty;

    [JsonPropertyName("name")]
    public string Name { get; set; } = string.Empty;

    [JsonPropertyName("hostname")]
    public string HostName { get; set; } = string.Empty;

    [JsonPropertyName("ipv4")]
    public string Ipv4 { get; set; } = string.Empty;

    [JsonPropertyName("relay_port")]
    public int RelayPort { get; set; }

    [JsonPropertyName("stun_port")]
    public int StunPort { get; set; }

    [JsonPropertyName("public_key")]
    public string PublicKey { get; set; } = string.Empty;

    [JsonPropertyName("weight")]
    public int Weight { get; set; }
}
