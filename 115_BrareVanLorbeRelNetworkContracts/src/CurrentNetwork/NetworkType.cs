namespace BrareVan.LorbeRel.Network.Contracts.CurrentNetwork;

/// <summary>
/// Enum that represents the type of a network connection.
/// </summary>
public enum NetworkType
{
    /// <summary>
    /// No network connection type is selected.
    /// </summary>
    None,

    /// <summary>
    /// The network connection is through Wi-Fi.
    /// </summary>
    WiFi,

    /// <summary>
    /// The network connection is through Ethernet.
    /// </summary>
    Ethernet,

    /// <summary>
    /// The network connection is through cellular data.
    /// </summary>
    Cellular
}
