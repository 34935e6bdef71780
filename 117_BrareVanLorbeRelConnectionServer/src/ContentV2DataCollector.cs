/*
 * Holds one payload in column form. The per-server lists are parallel, so index i in each
 * describes the same server. Techs, GroupIds and SpecIds hold indexes into the instance tables,
 * and string indexes resolve through StringTable. CollectorEncode fills it and CollectorDecode
 * reads it back.
 */
using BrareVan.LorbeRel.Connection.ServerListPayload.Version2;

namespace BrareVan.LorbeRel.Connection.ServerListPayload.Validation;

public sealed class ContentV2DataCollector
{
    public StringTable StringTable { get; set; } = new(50);

    public InstanceTable<ServerMetadata[]> MetaDataTable { get; set; }

    public InstanceTable<ServerTechnologyV2[]> TechnologiesTable { get; set; }

    public InstanceTable<ServerSpecification> SpecificationValuesTable { get; set; }
    
    public InstanceTable<ServerSpecification[]> SpecificationTable { get; set; }
    
    public InstanceTable<int[]> GroupTable { get; set; }

    public CompactLocation Locations { get; set; }

    public List<string> Names { get; set; } = [];
    
    public List<string> HostNames { get; set; } = [];

    public List<int> Ids { get; set; } = [];
    
    public List<string> Ips { get; set; } = [];

    public List<int> Techs { get; set; } = [];

    public List<int> LocationIds { get; set; } = [];
    
    public List<int> GroupIds { get; set; } = [];
    
    public List<int> Loads { get; set; } = [];
    
    public List<int> Statuses { get; set; } = [];
    
    public List<int> SpecIds { get; set; } = [];

    /// <summary>
    /// Groups and Technologies are copied unchanged between the payload and the collector.
    /// </summary>
    public ServerGroup[] Groups { get; set; }
    public ServerTechnology[] Technologies { get; set; }
}
