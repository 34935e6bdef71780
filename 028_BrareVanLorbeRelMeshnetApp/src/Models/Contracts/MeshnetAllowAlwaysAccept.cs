/*
 * Request body with a single flag, AlwaysAcceptFiles, which System.Text.Json writes under the key
 * always_accept_files.
 */
using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.Meshnet.App.Models.Contracts;

internal class MeshnetAllowAlwaysAccept
{
    public MeshnetAllowAlwaysAccept(bool alwaysAcceptFiles)
    {
        AlwaysAcceptFiles = alwaysAcceptFiles;
    }

    [JsonPropertyName("always_accept_files")]
    public bool AlwaysAcceptFiles { get; set; }
}
