using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.Meshnet.App.Models.Contracts;

/// <summary>
/// Used to change nickname.
/// </summary>
internal class MeshnetDeviceRename
{
    /// <summary>
    /// Nickname of the device.
    /// </summary>
    [JsonPropertyName("nickname")]
    public string Nickname { get; set; }

    /// <summary>
    /// The nickname is stored as given; no trimming, length check or null check happens here, so
    /// callers must validate it before sending.
    /// </summary>
    public MeshnetDeviceRename(string nickname)
    {
        Nickname = nickname;
    }
}
