// ReSharper disable UnusedAutoPropertyAccessor.Global

namespace BrareVan.LorbeRel.Connection.ServerListPayload.Validation.Entities;

/// <summary>
/// Each property holds one compressed string. Per-server lists share a server order, and the id
/// lists index into the '|' separated tables.
/// </summary>
public sealed class ServerDataCompact
{
    /// <summary>
    /// Compressed table containing a group id's per server
    /// </summary>
    /// <remarks>
    /// This table exploits technology combinations redundancy to save space.
    /// </remarks>
    public string? GroupTable { get; set; }

    /// <summary>
    /// Compressed table containing names for groups, separated by '|' and mapped by <see cref="GroupIds"/>
    /// </summary>
    /// <remarks>
    /// This table exploits group redundancy to save space.
    ///
    /// Sample:
    /// <c>2,3|4,1,7|5|6|1|2|0|8</c>
    /// </remarks>
    public string MetaDataTable { get; set; }

    /// <summary>
    /// Compressed table containing names for groups, separated by '|' and mapped by <see cref="Techs"/>
    /// </summary>
    /// <remarks>
    /// This table exploits technology combinations redundancy to save space.
    ///
    /// Sample: <c>50,151|51,2|13,151|13,153,154</c>
    /// </remarks>
    public string TechnologiesTable { get; set; }

    /// <summary>
    /// Compressed table containing ids mapped ServerSpecification
    /// </summary>
    public string SpecificationValuesTable { get; set; }

    /// <summary>
    /// Compressed table all existing combinations of the key-value pairs for specifications
    /// </summary>
    public string SpecificationTable { get; set; }

    /// <summary>
    /// Compressed table of ids
    /// </summary>
    public string Ids { get; set; }

    /// <summary>
    /// Compressed table of ips
    /// </summary>
    public string Ips { get; set; }

    /// <summary>
    /// Compressed table of loads
    /// </summary>
    public string Loads { get; set; }

    /// <summary>
    /// Compressed table of techs
    /// </summary>
    public string Techs { get; set; }

    /// <summary>
    /// Compressed table of location ids
    /// </summary>
    public string LocationIds { get; set; }

    /// <summary>
    /// Server group ids assigned to each server (server group identifier)
    /// </summary>
    /// <remarks>
    /// This table exploits technology combinations redundancy to save space.
    ///
    /// Sample:
    /// <code>
    /// 0,1,3,1,0,0,1,2,8
    /// </code>
    /// </remarks>
    public string GroupIds { get; set; }

    /// <summary>
    /// Mapped <see cref="ServerSpecification" /> table to each server (server group identifier)
    /// </summary>

    public string SpecIds { get; set; }

    /// <summary>
    /// Mapped statuses to each server
    /// </summary>
    public string Statuses { get; set; }
}
