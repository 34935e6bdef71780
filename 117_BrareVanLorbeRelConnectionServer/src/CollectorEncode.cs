/*
 * Flattens a ServerListPayload into a ContentV2DataCollector. Servers are sorted by name, and each
 * one appends its fields to the parallel per-server lists. Its technology, group and specification
 * arrays are replaced by indexes from instance tables whose keys are comma-joined ints. Strings go
 * through the shared string table, and each location field becomes one pipe-joined or encoded
 * column. The mappers read other collector tables: a technology key holds metadata-table indexes
 * and a specification-array key holds specification-value indexes, which is the dependency order
 * CollectorDecode rebuilds them in.
 */
using BrareVan.LorbeRel.Connection.ServerListPayload.Validation.Extensions;
using BrareVan.LorbeRel.Connection.ServerListPayload.Version2;

namespace BrareVan.LorbeRel.Connection.ServerListPayload.Validation;

internal static class CollectorEncode
{
    public static ContentV2DataCollector ToServerCollector(ServerListPayload payload)
    {
        var dataCollector = new ContentV2DataCollector();
        // Each mapper closes over dataCollector, so it uses whatever StringTable and tables the
        // collector holds when the mapper runs.
        dataCollector.MetaDataTable = CreateInstanceTable<ServerMetadata[]>(it => MetadataIds(dataCollector, it));
        dataCollector.TechnologiesTable =
            CreateInstanceTable<ServerTechnologyV2[]>(it => TechnologyId(dataCollector, it));
        dataCollector.SpecificationValuesTable = CreateInstanceTable<ServerSpecification>(it =>
            ServerSpecificationId(dataCollector, it));
        dataCollector.SpecificationTable =
            CreateInstanceTable<ServerSpecification[]>(it => SpecificationArrayId(dataCollector, it));
        dataCollector.GroupTable = CreateInstanceTable<int[]>(it => it);

        // Replaces the caller's payload.Servers with the sorted array, so the passed payload also
        // ends up in name order.
        payload.Servers = payload.Servers.OrderBy(s => s.Name).ToArray();
        dataCollector.Groups = payload.Groups;
        dataCollector.Technologies = payload.Technologies;
        foreach (var serverV2 in payload.Servers)
        {
            CompactServerData(serverV2, dataCollector);
        }

        // Location names go into the same string table as the server strings, so one table
        // resolves both on decode.
        dataCollector.Locations = BuildLocationTable(payload.Locations, dataCollector.StringTable);

        return dataCollector;
    }

    private static IEnumerable<int> SpecificationArrayId(ContentV2DataCollector dataCollector,
        ServerSpecification[] specs)
    {
        var specTable = dataCollector.SpecificationValuesTable;
        foreach (var serverSpecification in specs)
        {
            yield return specTable[serverSpecification];
        }
    }

    /// <summary>
    /// Key layout is id, identifier index, title index, then (value id, value string index) for
    /// each value, which is the layout DecodeSpecValue reads back.
    /// </summary>
    private static IEnumerable<int> ServerSpecificationId(ContentV2DataCollector dataCollector,
        ServerSpecification spec)
    {
        var st = dataCollector.StringTable;
        yield return spec.Id;
        yield return st[spec.Identifier];
        yield return st[spec.Title];
        foreach (var specValue in spec.Values)
        {
            yield return specValue.Id;
            yield return st[specValue.ValueValue];
        }
    }

    /// <summary>
    /// Appends one entry to every per-server list, keeping them the same length so index i refers
    /// to the same server in each. Only the first location id is kept.
    /// </summary>
    private static void CompactServerData(ServerV2 serverV2, ContentV2DataCollector dataCollector)
    {
        dataCollector.Ids.Add(serverV2.Id);
        dataCollector.Names.Add(serverV2.Name);
        dataCollector.HostNames.Add(serverV2.HostName);

        var techId = dataCollector.TechnologiesTable[serverV2.Technologies];
        dataCollector.Techs.Add(techId);

        var location = serverV2.LocationIDs[0];
        dataCollector.LocationIds.Add(location);

        var groupId = dataCollector.GroupTable[serverV2.GroupIDs];
        dataCollector.GroupIds.Add(groupId);

        dataCollector.Loads.Add(serverV2.Load);
        var specId = dataCollector.SpecificationTable[serverV2.Specifications];
        dataCollector.SpecIds.Add(specId);
        dataCollector.Statuses.Add((int)serverV2.Status);
        dataCollector.Ips.Add(serverV2.Station);
    }

    /// <summary>
    /// A missing subdivision is written as id 0, the string-table index of the empty string and an
    /// empty code, and a null city identifier as empty text. ExtractLocations turns these empty
    /// values back into null.
    /// </summary>
    private static CompactLocation BuildLocationTable(ServerLocation[] collectorLocations, StringTable stringTable)
    {
        return new CompactLocation
        {
            LocationIds = RsvEncode.EncodeRsv(collectorLocations.SelectToArray(loc => loc.Id)),
            Lats = string.Join(separator: '|', collectorLocations.Select(loc => loc.Latitude)),
            Longs = string.Join(separator: '|', collectorLocations.Select(loc => loc.Longitude)),
            CountryIds = RsvEncode.EncodeRsv(collectorLocations.SelectToArray(loc => (int)loc.Country.Id)),
            CountryNames = RsvEncode.EncodeRsv(collectorLocations.SelectToArray(loc => stringTable[loc.Country.Name]),
                isMappedKey: true),
            CountryCodes = string.Join(separator: '|', collectorLocations.Select(loc => loc.Country.Code)),
            CityNames = string.Join(separator: '|', collectorLocations.Select(loc => loc.Country.Region.City)),
            CityIds = RsvEncode.EncodeRsv(collectorLocations.SelectToArray(loc => (int)loc.Country.Region.Id)),
            CityIdentifiers = string.Join(separator: '|',
                collectorLocations.Select(loc => loc.Country.Region.Identifier ?? string.Empty)),
            SubdivisionIds = RsvEncode.EncodeRsv(collectorLocations.SelectToArray(
                loc => loc.Country.Subdivision?.Id ?? 0), isMappedKey: true),
            SubdivisionNames = RsvEncode.EncodeRsv(collectorLocations.SelectToArray(
                loc => stringTable[loc.Country.Subdivision?.Name ?? string.Empty]),
                isMappedKey: true),
            SubdivisionCodes = string.Join(separator: '|',
                collectorLocations.Select(loc => loc.Country.Subdivision?.Code ?? string.Empty))
        };
    }

    private static IEnumerable<int> MetadataIds(ContentV2DataCollector v2DataCollector,
        ServerMetadata[] metadataItems)
    {
        var stringTable = v2DataCollector.StringTable;
        foreach (var metadata in metadataItems)
        {
            yield return stringTable[metadata.Name];
            yield return stringTable[metadata.Value];
        }
    }

    /// <summary>
    /// Each technology contributes three ints, id, status and the metadata-table index of its
    /// metadata array, which DecodeTechnology reads back as triples.
    /// </summary>
    private static IEnumerable<int> TechnologyId(ContentV2DataCollector dataCollector,
        ServerTechnologyV2[] technologies)
    {
        var metadataIds = dataCollector.MetaDataTable;
        foreach (var v2Technology in technologies)
        {
            yield return v2Technology.Id;
            yield return (int)v2Technology.Status;

            var metadata = metadataIds[v2Technology.Metadata];
            yield return metadata;
        }
    }

    /// <summary>
    /// The table key for a value is its mapped ints joined with commas, e.g. ints 2, 1, 0 give
    /// "2,1,0".
    /// </summary>
    private static InstanceTable<T> CreateInstanceTable<T>(Func<T, IEnumerable<int>> instanceMapper)
    {
        return new InstanceTable<T>(t => string.Join(separator: ',', instanceMapper(t)));
    }
}
