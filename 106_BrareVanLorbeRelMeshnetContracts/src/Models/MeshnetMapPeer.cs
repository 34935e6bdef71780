/*
 * A JSON transfer object for a meshnet peer, with each property bound to a snake_case name by
 * JsonPropertyName. Strings start empty and Addresses starts as an empty array, so fields missing
 * from the input stay non-null. Unlike MeshnetDevice, OS and device type stay raw strings, and a
 * peer can list several addresses. ToString writes the object back to JSON with the same
 * snake_case names.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.Meshnet.Contracts.Models;

public class MeshnetMapPeer
{
    [JsonPropertyName("is_local")]
    public bool IsLocal { get; set; }

    [JsonPropertyName("hostname")]
    public string Hostname { get; set; } = string.Empty;

    [JsonPropertyName("identifier")]
    public string Identifier { get; set; } = string.Empty;

    [JsonPropertyName("os")]
    public string Os { get; set; } = string.Empty;

    [JsonPropertyName("os_version")]
    public string OsVersion { get; set; } = string.Empty;

    [JsonPropertyName("device_type")]
    public string DeviceType { get; set; } = string.Empty;

    /// <summary>
    /// The JSON key "ip_addresses" maps to Addresses, which keeps every address the input lists and
    /// not just one.
    /// </summary>
    [JsonPropertyName("ip_addresses")]
    public string[] Addresses { get; set; } = Array.Empty<string>();

    [JsonPropertyName("user_email")]
    public string UserEmail { get; set; } = string.Empty;

    [JsonPropertyName("nickname")]
    public string Nickname { get; set; } = string.Empty;

    [JsonPropertyName("public_key")]
    public string PublicKey { get; set; } = string.Empty;

    /// <summary>
    /// Each of the routing, local network access and file permissions has two separate fields, the
    /// allow_peer_* form and the peer_allows_* form. Their order in this class differs between
    /// pairs, so match them by the JSON key and not by position.
    /// </summary>
    [JsonPropertyName("allow_incoming_connections")]
    public bool AllowIncomingConnections { get; set; }

    [JsonPropertyName("allow_outgoing_connections")]
    public bool AllowOutgoingConnections { get; set; }

    [JsonPropertyName("peer_allows_traffic_routing")]
    public bool PeerAllowsTrafficRouting { get; set; }

    [JsonPropertyName("allow_peer_traffic_routing")]
    public bool AllowPeerTrafficRouting { get; set; }

    /// <summary>
    /// The JSON key here has no "is_" or "_supported" prefix pattern to match the C# name beyond
    /// TrafficRoutingSupported, so renames must keep this attribute.
    /// </summary>
    [JsonPropertyName("traffic_routing_supported")]
    public bool TrafficRoutingSupported { get; set; }

    [JsonPropertyName("allow_peer_local_network_access")]
    public bool AllowPeerLocalNetworkAccess { get; set; }

    [JsonPropertyName("peer_allows_local_network_access")]
    public bool PeerAllowsLocalNetworkAccess { get; set; }

    [JsonPropertyName("allow_peer_send_files")]
    public bool AllowPeerSendFiles { get; set; }

    [JsonPropertyName("peer_allows_send_files")]
    public bool PeerAllowsSendFiles { get; set; }

    [JsonPropertyName("always_accept_files")]
    public bool AlwaysAcceptFiles { get; set; }

    public override string ToString() => JsonSerializer.Serialize(this);
}
