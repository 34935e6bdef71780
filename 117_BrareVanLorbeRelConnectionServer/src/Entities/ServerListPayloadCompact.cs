using BrareVan.LorbeRel.Connection.ServerListPayload.Entities;
using BrareVan.LorbeRel.Connection.ServerListPayload.Version2;
// ReSharper disable UnusedAutoPropertyAccessor.Global

namespace BrareVan.LorbeRel.Connection.ServerListPayload.Validation.Entities;

/// <summary>
/// Compact wire form of the server list; every per-server list inside it must hold servers in the
/// same order.
/// </summary>
public sealed class ServerListPayloadCompact
{
    /// <summary>
    /// Formatting version (YYYYMMDDHH)
    /// </summary>
    public string? Version { get; set; }

    /// <summary>
    /// Collection of unique string values (ie. keys in tables) (Index based decoding)
    /// </summary>
    public string[] Strings { get; set; } = [];

    /// <summary>
    /// Server group (ie. designated purpose of the server)
    /// </summary>
    public ServerGroup[] Groups { get; set; } = [];

    /// <summary>
    /// Server technologies/protocols assigned to each server
    /// </summary>
    public ServerTechnology[] Technologies { get; set; } = [];

    /// <summary>
    /// Server data
    /// </summary>
    public ServerDataCompact? ServerData { get; set; }

    /// <summary>
    /// Current server locations
    /// </summary>
    public CompactLocation? Locations { get; set; }

    /// <summary>
    /// Current server names
    /// </summary>
    public ServerNamesCompact Names { get; set; } = new();
}
