/*
 * Describes the serialised shape of a compact server list. ServerDataCompact holds per-server
 * columns as RSV text and lookup tables as '|'-joined key lists, and ServerListPayloadCompact
 * bundles it with technology, group, location, name and string data.
 */
using System;

namespace BrareVan.LorbeRel.Connection.ServerListPayload.Validation;

public sealed class ServerDataCompact
{
    /// <summary>
    /// The five table strings are produced by ReportKeys.
    /// </summary>
    public string GroupTable { get; set; } = null!;
    public string MetaDataTable { get; set; } = null!;
    public string TechnologiesTable { get; set; } = null!;
    public string SpecificationValuesTable { get; set; } = null!;
    public string SpecificationTable { get; set; } = null!;
    public string Ids { get; set; } = null!;
    public string Ips { get; set; } = null!;
    /// <summary>
    /// Loads is written without run-length encoding; the other columns use it.
    /// </summary>
    public string Loads { get; set; } = null!;
    public string Techs { get; set; } = null!;
    public string LocationIds { get; set; } = null!;
    public string GroupIds { get; set; } = null!;
    public string SpecIds { get; set; } = null!;
    public string Statuses { get; set; } = null!;
}

public sealed class ServerListPayloadCompact
{
    public ServerDataCompact ServerData { get; set; } = null!;
    public ServerTechnology[] Technologies { get; set; } = Array.Empty<ServerTechnology>();
    public ServerGroup[] Groups { get; set; } = Array.Empty<ServerGroup>();
    public CompactLocation Locations { get; set; }
    public ServerNamesCompact Names { get; set; } = new ServerNamesCompact();

    public string[] Strings { get; set; } = Array.Empty<string>();
}
