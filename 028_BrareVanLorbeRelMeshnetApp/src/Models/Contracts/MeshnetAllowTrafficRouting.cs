using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.Meshnet.App.Models.Contracts;

/// <summary>
/// Send request to this model class to change peer's routing configuration.
/// </summary>
internal class MeshnetAllowTrafficRouting
{
    /// <summary>
    /// Routing allowed state on peer. When true, peers and appropriate routes will be allowed.
    /// </summary>
    [JsonPropertyName("allow_peer_traffic_routing")]
    public bool AllowTrafficRouting { get; set; }

    /// <summary>
    /// The flag is serialized as "allow_peer_traffic_routing", the same key the invitation contract
    /// uses for this permission.
    /// </summary>
    public MeshnetAllowTrafficRouting(bool allowTrafficRouting)
    {
        // No other state is held, so each request carries exactly one routing flag and nothing
        // else about the peer.
        AllowTrafficRouting = allowTrafficRouting;
    }
}
