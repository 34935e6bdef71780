using System.Text.Json.Serialization;
using LorbeRel.Shared;

namespace BrareVan.LorbeRel.Meshnet.App.Models.Contracts.Logged;

/// <summary>
/// Represents a DERP (Designated Encrypted Relay for Packets) server in the mesh network.
/// </summary>
internal class MeshnetDerpServerLogged
{
    /// <summary>
    /// The raw key is kept only in memory; serialization and every read go through the shortened
    /// copy.
    /// </summary>
    private string _publicKey;
    /// <summary>
    /// Stays null until a non-empty key is assigned, so an unset or empty key reads and serializes
    /// as null.
    /// </summary>
    private string _publicKeySanitized;

    /// <summary>
    /// Country code of the server region.
    /// </summary>
    [JsonPropertyName("region_code")]
    public string RegionCode { get; set; }

    /// <summary>
    /// Connection name of the DERP server.
    /// </summary>
    [JsonPropertyName("name")]
    public string Name { get; set; }

    /// <summary>
    /// Server hostname for initial connection.
    /// </summary>
    [JsonPropertyName("hostname")]
    public string HostName { get; set; }

    /// <summary>
    /// IPv4 address of the DERP server.
    /// </summary>
    [JsonPropertyName("ipv4")]
    public string Ipv4 { get; set; }

    /// <summary>
    /// Port number for relay communication.
    /// </summary>
    [JsonPropertyName("relay_port")]
    public int RelayPort { get; set; }

    /// <summary>
    /// Port number for STUN operations.
    /// </summary>
    [JsonPropertyName("stun_port")]
    public int StunPort { get; set; }

    /// <summary>
    /// The public key used for secure communication with the server
    /// </summary>
    [JsonPropertyName("public_key")]
    public string PublicKey
    {
        // The getter hands out only the shortened key, so logging this object never writes the
        // full key.
        get => _publicKeySanitized;
        set
        {
            _publicKey = value;
            // The shortened form is recomputed on every assignment so it always follows the latest
            // raw key.
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Weight of this DERP server.
    /// </summary>
    [JsonPropertyName("weight")]
    public int Weight { get; set; }

    private void OnPropertyChanged()
    {
        // A null or empty key leaves the previous shortened value in place rather than clearing
        // it.
        if (!_publicKey.IsNullOrEmpty())
        {
            // Unlike the map classes there is no length check, so a key under 4 characters throws
            // ArgumentOutOfRangeException, and one of 4 to 8 characters makes the two halves
            // overlap. Example: a 44-character key becomes its first 4, "...", and its last 4,
            // which is 11 characters.
            _publicKeySanitized = _publicKey.Substring(0, 4) + "..." + _publicKey.Substring(_publicKey.Length - 4);
        }
    }
}
