/*
 * Request body with a single flag, AllowPeerSendFiles, serialized as allow_peer_send_files, the
 * same key MeshnetAcceptInviteInfo uses.
 */
using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.Meshnet.App.Models.Contracts;

internal class MeshnetAllowPeerSendFiles
{
    public MeshnetAllowPeerSendFiles(bool allowPeerSendFiles)
    {
        AllowPeerSendFiles = allowPeerSendFiles;
    }

    [JsonPropertyName("allow_peer_send_files")]
    public bool AllowPeerSendFiles { get; set; }
}
