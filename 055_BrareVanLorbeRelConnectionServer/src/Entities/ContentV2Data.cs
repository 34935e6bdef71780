namespace BrareVan.LorbeRel.Connection.ServerListPayload.Entities;

/// <summary>
/// Per-server columns of a server list, parallel lists indexed by server position.
/// </summary>
public record class ContentV2Data
{
    public List<int> Ids { get; set; } = [];
    public List<string?> Names { get; set; } = [];
    public List<string?> HostNames { get; set; } = [];
    public List<string?> Ips { get; set; } = [];
    public List<int> Loads { get; set; } = [];

    /// <summary>
    /// Index into the technologies table, one per server.
    /// </summary>
    public List<int> Techs { get; set; } = [];

    public ServerTechnology[] Technologies { get; set; } = [];
}
