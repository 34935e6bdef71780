/*
 * Request body with four permission flags sent when accepting a Meshnet invitation.
 * System.Text.Json writes each flag under the snake_case key set on its property.
 */
using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.Meshnet.App.Models.Contracts;

internal class MeshnetAcceptInviteInfo
{
    public MeshnetAcceptInviteInfo(bool allowConnections, bool allowPeerTrafficRouting, bool allowPeerLocalNetworkAccess, bool allowPeerSendFiles)
    {
        AllowConnections = allowConnections;
        AllowPeerTrafficRouting = allowPeerTrafficRouting;
        AllowPeerLocalNetworkAccess = allowPeerLocalNetworkAccess;
        AllowPeerSendFiles = allowPeerSendFiles;
    }

    /// <summary>
    /// The C# name AllowConnections maps to the key allow_incoming_connections, which is the same
    /// key MeshnetAllowIncomingConnection writes.
    /// </summary>
    [JsonPropertyName("allow_incoming_connections")]
    public bool AllowConnections { get; set; }

    [JsonPropertyName("allow_peer_traffic_routing")]
    public bool AllowPeerTrafficRouting { get; set; }

    [JsonPropertyName("allow_peer_local_network_access")]
    public bool AllowPeerLocalNetworkAccess { get; set; }

    [JsonPropertyName("allow_peer_send_files")]
    public bool AllowPeerSendFiles { get; set; }
}
