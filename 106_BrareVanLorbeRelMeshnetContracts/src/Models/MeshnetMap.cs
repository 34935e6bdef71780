using System;
using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.Meshnet.Contracts.Models;

/// <summary>
/// Wire shape of this machine's mesh map; JsonResponse carries the raw response, encrypted per session.
/// </summary>
public class MeshnetMap
{
    [JsonPropertyName("identifier")]
    public string Identifier { get; set; } = string.Empty;

    [JsonPropertyName("public_key")]
    public string PublicKey { get; set; } = string.Empty;

    [JsonPropertyName("hostname")]
    public string Hostname { get; set; } = string.Empty;

    [JsonPropertyName("nickname")]
    public string Nickname { get; set; } = string.Empty;

    [JsonPropertyName("os")]
    public string Os { get; set; } = string.Empty;

    [JsonPropertyName("ip_addresses")]
    public string[] Addresses { get; set; } = Array.Empty<string>();

    [JsonPropertyName("peers")]
    public MeshnetMapPeer[] Peers { get; set; } = Array.Empty<MeshnetMapPeer>();

    [JsonPropertyName("dns")]
    public MeshnetDns Dns { get; set; } = new();

    [JsonPropertyName("derp_servers")]
    public MeshnetDerpServer[] DerpServers { get; set; } = Array.Empty<MeshnetDerpServer>();

    // Crosses the service pipe with the map (the service decrypts it in Setup).
    [JsonPropertyName("json_response")]
    public XorString JsonResponse { get; set; }
}
