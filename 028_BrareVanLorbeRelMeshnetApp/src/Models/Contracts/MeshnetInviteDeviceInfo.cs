using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.Meshnet.App.Models.Contracts;

/// <summary>
/// Get response from this model class with peer's info from Endpoint.
/// </summary>
internal class MeshnetInviteDeviceInfo
{
    /// <summary>
    /// The key which represents user for who we want to invite.
    /// </summary>
    [JsonPropertyName("email")]
    public string Email { get; set; }

    /// <summary>
    /// Indicates whether incoming connections are allowed.
    /// </summary>
    [JsonPropertyName("allow_incoming_connections")]
    public bool AllowConnections { get; set; }

    /// <summary>
    /// Indicates whether the peer device is allowed to use your device as a router.
    /// </summary>
    [JsonPropertyName("allow_peer_traffic_routing")]
    public bool AllowPeerTrafficRouting { get; set; }

    /// <summary>
    /// Indicates whether the peer device is allowed to use your network.
    /// </summary>
    [JsonPropertyName("allow_peer_local_network_access")]
    public bool AllowPeerLocalNetworkAccess { get; set; }

    /// <summary>
    /// Indicates whether the peer device is allowed for sending files.
    /// </summary>
    [JsonPropertyName("allow_peer_send_files")]
    public bool AllowPeerSendFiles { get; set; }

    /// <summary>
    /// Every permission is set at construction, so an invitation always states each of the four
    /// grants explicitly instead of leaving one to a default.
    /// </summary>
    public MeshnetInviteDeviceInfo(
        string email,
        bool allowConnections,
        bool allowPeerTrafficRouting,
        bool allowPeerLocalNetworkAccess,
        bool allowPeerSendFiles)
    {
        // The email is stored without validation; an empty or malformed address is sent unchanged.
        Email = email;
        AllowConnections = allowConnections;
        AllowPeerTrafficRouting = allowPeerTrafficRouting;
        AllowPeerLocalNetworkAccess = allowPeerLocalNetworkAccess;
        AllowPeerSendFiles = allowPeerSendFiles;
    }
}
