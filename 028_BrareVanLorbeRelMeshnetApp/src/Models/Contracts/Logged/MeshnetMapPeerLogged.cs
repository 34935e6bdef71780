using System;
using System.Text.Json.Serialization;
using LorbeRel.Shared;
using LorbeRel.Shared.JsonUtils;

namespace BrareVan.LorbeRel.Meshnet.App.Models.Contracts.Logged;

/// <summary>
/// Log-safe copy of a peer entry: the permission flags are kept as they are, while the key,
/// identifier and hostname are stored raw but read and serialized only in shortened form.
/// </summary>
internal class MeshnetMapPeerLogged
{
    /// <summary>
    /// Specifies whether the end-to-end connection can be instantiated directly
    /// or the users must wait for the other peer to initiate it.
    /// </summary>
    [JsonPropertyName("is_local")]
    public bool IsLocal { get; set; }

    /// <summary>
    /// See field MeshnetPeer.DoIAllowInbound.
    /// You can specify the default setting for now, as this info is bound to the meshnet-wide settings.
    /// </summary>
    [JsonPropertyName("allow_incoming_connections")]
    public bool AllowIncomingConnections { get; set; }

    /// <summary>
    /// See field MeshnetPeer.DoIAllowOutbound.
    /// You can specify the default setting for now, as this info is bound to the meshnet-wide settings.
    /// </summary>
    [JsonPropertyName("allow_outgoing_connections")]
    public bool AllowOutgoingConnections { get; set; }

    /// <summary>
    /// See field MeshnetPeer.DoesPeerAllowRouting.
    /// </summary>
    [JsonPropertyName("peer_allows_traffic_routing")]
    public bool PeerAllowsTrafficRouting { get; set; }

    /// <summary>
    /// Indicates whether the peer device is allowed to use your device as a router.
    /// </summary>
    [JsonPropertyName("allow_peer_traffic_routing")]
    public bool AllowPeerTrafficRouting { get; set; }

    /// <summary>
    /// Gets a value indicating whether the peer's meshnet is compliant with the feature.
    /// </summary>
    [JsonPropertyName("traffic_routing_supported")]
    public bool TrafficRoutingSupported { get; set; }

    /// <summary>
    /// Indicates whether the peer device is allowed to use your network.
    /// </summary>
    [JsonPropertyName("allow_peer_local_network_access")]
    public bool AllowPeerLocalNetworkAccess { get; set; }

    /// <summary>
    /// Indicates whether the peer device has not forbidden to use his network.
    /// </summary>
    [JsonPropertyName("peer_allows_local_network_access")]
    public bool PeerAllowsLocalNetworkAccess { get; set; }

    /// <summary>
    /// Indicates whether this device is allowed for sending files to another.
    /// </summary>
    [JsonPropertyName("allow_peer_send_files")]
    public bool AllowPeerSendFiles { get; set; }

    /// <summary>
    /// Indicates whether the peer device is allowed for making request to send files.
    /// </summary>
    [JsonPropertyName("peer_allows_send_files")]
    public bool PeerAllowsSendFiles { get; set; }

    /// <summary>
    /// Indicates whether the peer device accept files without requesting.
    /// </summary>
    [JsonPropertyName("always_accept_files")]
    public bool AlwaysAcceptFiles { get; set; }

    /// <summary>
    /// See field Device.Id. It might be the case that the same user is logged into multiple
    /// devices (laptops) and each of them has individual public key.
    /// </summary>
    [JsonPropertyName("public_key")]
    public string PublicKey
    {
        // Reads and serialization return only the shortened key, never the raw one.
        get => _publicKeySanitized;
        set
        {
            _publicKey = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// The device in meshnet network which are identified by this id.
    /// </summary>
    [JsonPropertyName("identifier")]
    public string Identifier
    {
        // Reads return only the shortened identifier.
        get => _identifierSanitized;
        set
        {
            _identifier = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// The computer's hostname.
    /// </summary>
    [JsonPropertyName("hostname")]
    public string Hostname
    {
        // Reads return only the shortened hostname.
        get => _hostnameSanitized;
        set
        {
            _hostname = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// The operating system which this device uses.
    /// </summary>
    [JsonPropertyName("os")]
    public string Os { get; set; } = string.Empty;

    /// <summary>
    /// The peers internal IP addresses gathered from Meshnet service configuration.
    /// </summary>
    [JsonPropertyName("ip_addresses")]
    public string[] Addresses { get; set; } = Array.Empty<string>();

    public override string ToString()
    {
        // The text comes from the public getters, so it holds the shortened key, identifier and
        // hostname and can be written to logs.
        return this.ToJsonText();
    }

    private string _publicKeySanitized = string.Empty;
    private string _publicKey = string.Empty;

    private string _identifierSanitized = string.Empty;
    private string _identifier = string.Empty;

    private string _hostnameSanitized = string.Empty;
    private string _hostname = string.Empty;
    /// <summary>
    /// Recomputes all three shortened values on every assignment, so they always match their raw
    /// fields whatever order the setters run in.
    /// </summary>
    private void OnPropertyChanged()
    {
        _publicKeySanitized = Sanitize(_publicKey);
        _identifierSanitized = Sanitize(_identifier);
        _hostnameSanitized = Sanitize(_hostname);
    }

    private static string Sanitize(string notSanitized)
    {
        const int limit = 8;
        // Anything of 8 characters or fewer becomes empty, since showing 4 at each end would
        // reveal the whole value.
        if (notSanitized.IsNullOrEmpty() || notSanitized.Length <= limit)
        {
            return string.Empty;
        }

        // Example: a 44-character key becomes 11 characters, its first 4, "...", and its last 4.
        return notSanitized.Substring(0, 4) + "..." + notSanitized.Substring(notSanitized.Length - 4);
    }
}
