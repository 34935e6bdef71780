/*
 * Request body with a single flag. The constructor argument allowMeshnetLocalNetworkAccess fills
 * AllowLocalNetworkAccess, which is serialized as allow_peer_local_network_access.
 */
using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.Meshnet.App.Models.Contracts;

internal class MeshnetAllowLocalNetworkAccess
{
    public MeshnetAllowLocalNetworkAccess(bool allowMeshnetLocalNetworkAccess)
    {
        AllowLocalNetworkAccess = allowMeshnetLocalNetworkAccess;
    }

    [JsonPropertyName("allow_peer_local_network_access")]
    public bool AllowLocalNetworkAccess { get; set; }
}
