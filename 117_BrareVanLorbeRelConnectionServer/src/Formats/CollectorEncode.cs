/*
 * Converts a server list payload into a column-wise collector form. Repeated structures (metadata
 * lists, technology lists, specifications, specification arrays and group lists) become
 * comma-joined integer keys in instance tables, and each server stores only the row numbers those
 * tables hand back. Text goes through a shared string table. Servers are sorted by name and
 * appended one by one to parallel per-server lists, then locations are written as separate
 * columns, and CollectorDecode reads the result back in the reverse order.
 */
using System.Collections.Generic;
using System.Linq;
using BrareVan.LorbeRel.Connection.ServerListPayload.Validation.Entities;
using BrareVan.LorbeRel.Connection.ServerListPayload.Validation.Extensions;
using BrareVan.LorbeRel.Connection.ServerListPayload.Validation.Encoder;
using BrareVan.LorbeRel.Connection.ServerListPayload.Version2;

namespace BrareVan.LorbeRel.Connection.ServerListPayload.Validation.Formats;

public static class CollectorEncode
{
    /// <summary>
    /// The table mappers capture the collector and read its other tables only when a value is
    /// added, so every table has to be assigned before the server loop runs.
    /// </summary>
    public static ContentV2DataCollector ToServerCollector(this Connection.ServerListPayload.ServerListPayload payload)
    {
        var dataCollector = new ContentV2DataCollector();
        dataCollector.MetaDataTable = CreateInstanceTable<ServerMetadata[]>(it => MetadataIds(dataCollector, it));
        dataCollector.TechnologiesTable = CreateInstanceTable<ServerTechnologyV2[]>(it => TechnologyId(dataCollector, it));
        dataCollector.SpecificationValuesTable = CreateInstanceTable<ServerSpecification>(it => ServerSpecificationId(dataCollector, it));
        dataCollector.SpecificationTable = CreateInstanceTable<ServerSpecification[]>(it => SpecificationArrayId(dataCollector, it));
        dataCollector.GroupTable = CreateInstanceTable<int[]>(it => it);

        // Sorting replaces the caller's Servers array, so the input payload is reordered as well.
        payload.Servers = [.. payload.Servers.OrderBy(s => s.Name)];
        dataCollector.Groups = payload.Groups;
        dataCollector.Technologies = payload.Technologies;
        foreach (var serverV2 in payload.Servers)
        {
            CompactServerData(serverV2, dataCollector);
        }

        dataCollector.Locations = BuildLocationTable(payload.Locations, dataCollector.StringTable);
        return dataCollector;
    }

    /// <summary>
    /// Each specification first gets its row number in the specification value table, and the array
    /// key is the list of those numbers.
    /// </summary>
    private static IEnumerable<int> SpecificationArrayId(ContentV2DataCollector dataCollector, ServerSpecification[] specs)
    {
        var specTable = dataCollector.SpecificationValuesTable;
        foreach (var spec in specs)
        {
            yield return specTable[spec];
        }
    }

    /// <summary>
    /// Emits the id, the identifier index and the title index, then one (id, text index) pair per
    /// value; DecodeSpecValue reads this exact order.
    /// </summary>
    private static IEnumerable<int> ServerSpecificationId(ContentV2DataCollector dataCollector, ServerSpecification spec)
    {
        var stringTable = dataCollector.StringTable;

        yield return spec.Id;
        yield return stringTable[spec.Identifier];
        yield return stringTable[spec.Title];
        foreach (var specValue in spec.Values)
        {
            yield return specValue.Id;
            yield return stringTable[specValue.ValueValue];
        }
    }

    /// <summary>
    /// Each call appends one entry to every per-server list, keeping the lists aligned by index
    /// because the decoder reads all of them at the same position. Only the first location id is
    /// kept, so each server needs at least one.
    /// </summary>
    private static void CompactServerData(ServerV2 serverV2, ContentV2DataCollector dataCollector)
    {
        dataCollector.Ids.Add(serverV2.Id);
        dataCollector.Names.Add(serverV2.Name);
        dataCollector.HostNames.Add(serverV2.HostName);
        var techOffsetId = dataCollector.TechnologiesTable[serverV2.Technologies];
        dataCollector.Techs.Add(techOffsetId);
        var locationId = serverV2.LocationIDs[0];
        dataCollector.LocationIds.Add(locationId);
        var groupId = dataCollector.GroupTable[serverV2.GroupIDs];
        dataCollector.GroupIds.Add(groupId);
        dataCollector.Loads.Add(serverV2.Load);
        var specId = dataCollector.SpecificationTable[serverV2.Specifications];
        dataCollector.SpecIds.Add(specId);
        dataCollector.Statuses.Add((int) serverV2.Status);
        dataCollector.Ips.Add(serverV2.Station);
    }

    /// <summary>
    /// Each location field becomes its own column, in the order of the input array. Text and
    /// doubles are joined with '|', while integer ids are RSV-encoded, with run-length encoding
    /// only on country names and the subdivision columns. A missing subdivision is written as id 0
    /// with an empty name and code, and a missing city identifier as an empty string.
    /// </summary>
    private static CompactLocation BuildLocationTable(ServerLocation[] collectorLocations, StringTable stringTable)
    {
        return new CompactLocation
        {
            LocationIds = collectorLocations.SelectToArray(loc => loc.Id).EncodeRsv(false),
            Lats = string.Join('|', collectorLocations.Select(loc => loc.Latitude)),
            Longs = string.Join('|', collectorLocations.Select(loc => loc.Longitude)),
            CountryIds = collectorLocations.SelectToArray(loc => loc.Country.Id).EncodeRsv(false),
            CountryNames = collectorLocations.SelectToArray(loc => stringTable[loc.Country.Name]).EncodeRsv(true),
            CountryCodes = string.Join('|', collectorLocations.Select(loc => loc.Country.Code)),
            CityNames = string.Join('|', collectorLocations.Select(loc => loc.Country.Region.City)),
            CityIds = collectorLocations.SelectToArray(loc => loc.Country.Region.Id).EncodeRsv(false),
            CityIdentifiers = string.Join('|', collectorLocations.Select(loc => loc.Country.Region.Identifier ?? string.Empty)),
            SubdivisionIds = collectorLocations.SelectToArray(loc => loc.Country.Subdivision?.Id ?? 0).EncodeRsv(true),
            SubdivisionNames = collectorLocations.SelectToArray(loc => stringTable[loc.Country.Subdivision?.Name ?? string.Empty]).EncodeRsv(true),
            SubdivisionCodes = string.Join('|', collectorLocations.Select(loc => loc.Country.Subdivision?.Code ?? string.Empty)),
        };
    }
    private static IEnumerable<int> MetadataIds(ContentV2DataCollector v2DataCollector, ServerMetadata[] metadataItems)
    {
        var stringTable = v2DataCollector.StringTable;

        foreach (var metadata in metadataItems)
        {
            yield return stringTable[metadata.Name];
            yield return stringTable[metadata.Value];
        }
    }

    /// <summary>
    /// Each technology becomes a triple of id, status and the row number its metadata list receives
    /// in the metadata table, matching DecodeTechnology.
    /// </summary>
    private static IEnumerable<int> TechnologyId(ContentV2DataCollector dataCollector, ServerTechnologyV2[] technologies)
    {
        var metadataIds = dataCollector.MetaDataTable;

        foreach (var v2Technology in technologies)
        {
            yield return v2Technology.Id;
            yield return (int)v2Technology.Status;
            var refTableOffsetId = metadataIds[v2Technology.Metadata];
            yield return refTableOffsetId;
        }
    }

    /// <summary>
    /// The mapper's ints are joined with commas to form the key, for example 5,1,2.
    /// </summary>
    private static InstanceTable<T> CreateInstanceTable<T>(System.Func<T, IEnumerable<int>> instanceMapper)
    {
        return new(x => string.Join(',', instanceMapper(x)));
    }
}
