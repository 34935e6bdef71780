using System.Text.Json.Nodes;
using BrareVan.LorbeRel.Connection.ServerListPayload.Entities;
using BrareVan.LorbeRel.Connection.ServerListPayload.Validation.Encoder;
using BrareVan.LorbeRel.Connection.ServerListPayload.Version2;
// ReSharper disable once RedundantExtendsListEntry
// ReSharper disable once ClassNeverInstantiated.Global
// ReSharper disable UnusedAutoPropertyAccessor.Global

namespace BrareVan.LorbeRel.Connection.ServerListPayload.Validation.Entities;

/// <summary>
/// Decoded, per-server view of a compact server list, so the list can be checked field by field
/// against its encoded form.
/// </summary>
public sealed record class ContentV2DataCollector : ContentV2Data
{
    /// <summary>
    /// Server group ids assigned to each server (server group identifier)
    /// </summary>
    public List<int> GroupIds { get; set; } = [];

    /// <summary>
    /// One decoded status per server, read in the same order as the other per-server lists.
    /// </summary>
    public List<int> Statuses { get; set; } = [];

    /// <summary>
    /// Named remapped location ids assigned to each server. This table contains data redundancy, if/when the same location id is present in most number of servers.
    /// </summary>
    public List<int> LocationIds { get; set; } = [];

    /// <summary>
    /// Keys are the decoded comma-joined ints of each group entry; a key's position is the index
    /// that group ids refer to.
    /// </summary>
    public InstanceTable<int[]>? GroupTable { get; set; }

    /// <summary>
    /// Keys: string representation of the technologies configuration. Values: remapped index to the keys.
    /// </summary>
    public InstanceTable<ServerTechnologyV2[]>? TechnologiesTable { get; set; }

    /// <summary>
    /// Keys: string representation of the group configurations. Values: remapped index to the keys.
    /// </summary>
    public InstanceTable<ServerMetadata[]>? MetaDataTable { get; set; }

    /// <summary>
    /// Table with all servers containing a &lt;specification values&gt; configuration applied
    /// </summary>
    public List<int> SpecIds { get; set; } = [];

    /// <summary>
    /// Keys are decoded comma-joined ints, indexed in the order they appear in the encoded table.
    /// </summary>
    public InstanceTable<ServerSpecification>? SpecificationValuesTable { get; set; }

    /// <summary>
    /// Keys: string representation of the specification configurations. Values: remapped index to the keys.
    /// </summary>
    public InstanceTable<ServerSpecification[]>? SpecificationTable { get; set; }

    // These are same instances as in ServerListPayload
    public ServerGroup[] Groups = [];
    /// <summary>
    /// Taken from the compact payload as is, not rebuilt during decoding.
    /// </summary>
    public CompactLocation Locations = new();
    /// <summary>
    /// Replaced by the names decoding step after the server lists are built.
    /// </summary>
    public StringTable StringTable = new();
}
