using System;
using System.Text.Json.Serialization;
using LorbeRel.Shared;

namespace BrareVan.LorbeRel.Meshnet.App.Models.Contracts.Logged;

/// <summary>
/// Represents a meshnet map log.
/// </summary>
internal class MeshnetMapLog
{
    private string _publicKeySanitized = string.Empty;
    private string _publicKey = string.Empty;

    private string _identifierSanitized = string.Empty;
    private string _identifier = string.Empty;

    private string _hostnameSanitized = string.Empty;
    private string _hostname = string.Empty;

    /// <summary>
    /// The public key which represents the device itself. The user can be logged in to multiple devices.
    /// Each of them will have an individual ID.
    /// </summary>
    [JsonPropertyName("public_key")]
    public string PublicKey
    {
        // Reads return only the shortened value, so serialized logs never hold the full key.
        get => _publicKeySanitized;
        set
        {
            _publicKey = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// An identification of the device the user is currently logged into.
    /// </summary>
    [JsonPropertyName("identifier")]
    public string Identifier
    {
        get => _identifierSanitized;
        set
        {
            _identifier = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// The device's hostname.
    /// </summary>
    [JsonPropertyName("hostname")]
    public string Hostname
    {
        get => _hostnameSanitized;
        set
        {
            _hostname = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// The operating system of the device.
    /// </summary>
    [JsonPropertyName("os")]
    public string Os { get; set; } = string.Empty;

    /// <summary>
    /// A list of the meshnet internal IPs.
    /// </summary>
    [JsonPropertyName("ip_addresses")]
    public string[] Addresses { get; set; } = Array.Empty<string>();

    /// <summary>
    /// A list of meshnet peers.
    /// </summary>
    [JsonPropertyName("peers")]
    public MeshnetMapPeerLogged[] Peers { get; set; } = Array.Empty<MeshnetMapPeerLogged>();

    /// <summary>
    /// List of available DERP (Designated Encrypted Relay for Packets) servers in the mesh network.
    /// </summary>
    [JsonPropertyName("derp_servers")]
    public MeshnetDerpServerLogged[] DerpServers { get; set; } = Array.Empty<MeshnetDerpServerLogged>();

    private void OnPropertyChanged()
    {
        // All three fields are recomputed whenever any one of them is set, so setter order does
        // not matter and each shortened value always matches its raw field.
        _publicKeySanitized = Sanitize(_publicKey);
        _identifierSanitized = Sanitize(_identifier);
        _hostnameSanitized = Sanitize(_hostname);
    }

    private static string Sanitize(string notSanitized)
    {
        // Values of 8 characters or fewer are dropped entirely, since keeping 4 at each end would
        // show the whole value.
        const int limit = 8;
        if (notSanitized.IsNullOrEmpty() || notSanitized.Length <= limit)
        {
            // Null, empty and short inputs all become an empty string, so a short hostname is
            // logged as empty, not as partial text.
            return string.Empty;
        }

        // Example: "desktop-abc123" (14 characters) becomes "desk...c123".
        return notSanitized.Substring(0, 4) + "..." + notSanitized.Substring(notSanitized.Length - 4);
    }
}
