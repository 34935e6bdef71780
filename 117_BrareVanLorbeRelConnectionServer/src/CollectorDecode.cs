/*
 * Rebuilds a full ServerListPayload from the column-form ContentV2DataCollector, either directly
 * or after first decoding a ServerListPayloadCompact into one. The shared instance tables are
 * decoded first into lookup arrays: metadata, then technologies that point into metadata;
 * specification values, then specification arrays that point into those values; then group id
 * lists. Each server is then built by reading index i from every per-server list and resolving its
 * table indexes. Locations are decoded separately from their columns, with names looked up in the
 * string table. Two helpers convert dotted IPv4 text to and from a 32-bit value held in a long.
 */
using System.Net;
using System.Runtime.CompilerServices;
using BrareVan.LorbeRel.Connection.ServerListPayload.Validation.Extensions;
using BrareVan.LorbeRel.Connection.ServerListPayload.Version2;

namespace BrareVan.LorbeRel.Connection.ServerListPayload.Validation;

public static class CollectorDecode
{
    /// <summary>
    /// Goes through the collector form, and the same decodeNames flag is passed to both stages;
    /// with false the servers get empty names and host names.
    /// </summary>
    public static ServerListPayload ToServerListPayload(this ServerListPayloadCompact compactPayload,
        bool decodeNames = true)
    {
        var dataCollector = compactPayload.ToServerCollector(decodeNames);
        return dataCollector.ToServerListPayload(decodeNames);
    }

    public static ServerListPayload ToServerListPayload(this ContentV2DataCollector dataCollector,
        bool decodeNames = true)
    {
        // The server count comes from Ids, and every other per-server list is read at the same
        // index, so each must hold at least this many entries.
        var serverCount = dataCollector.Ids.Count;

        // Order matters: technology keys hold indexes into the decoded metadata array, so metadata
        // is built first; likewise the specification arrays index into specArray.
        var metadataEntries = dataCollector.MetaDataTable.BuildMetadataTable(dataCollector.StringTable);
        var techEntries = dataCollector.TechnologiesTable.BuildTechTable(metadataEntries);

        var specArray = dataCollector.SpecificationValuesTable.BuildSpecValues(dataCollector.StringTable);
        var serverSpecValuesArray = dataCollector.SpecificationTable.BuildSpecArray(specArray);
        var groupIds = dataCollector.GroupTable.BuildGroupTable();

        var servers = Enumerable.Range(0, serverCount)
            .Select(i => ExtractCollectorDataForServer(i, dataCollector, techEntries, groupIds, serverSpecValuesArray,
                decodeNames)).ToArray();

        var rsvIntReader = new RsvIntReader();
        var compactLocation = dataCollector.Locations;
        var stringTable = dataCollector.StringTable;
        var locations = compactLocation.ExtractLocations(stringTable, rsvIntReader);

        return new ServerListPayload
        {
            Servers = servers,
            Technologies = dataCollector.Technologies,
            Groups = dataCollector.Groups,
            Locations = locations
        };
    }

    private static ServerSpecification[][] BuildSpecArray(this InstanceTable<ServerSpecification[]> specsArray,
        ServerSpecification[] serverSpecValues)
    {
        return specsArray.DecodeInstanceTable(x => DecodeSpecArray(x, serverSpecValues));
    }

    /// <summary>
    /// Each int is a position in the decoded specification-value array, e.g. ids [2, 0] give
    /// [serverSpecValues[2], serverSpecValues[0]].
    /// </summary>
    private static ServerSpecification[] DecodeSpecArray(int[] ids, ServerSpecification[] serverSpecValues)
    {
        return ids.SelectToArray(i => serverSpecValues[i]);
    }

    private static ServerSpecification[] BuildSpecValues(this InstanceTable<ServerSpecification> specValuesTable,
        StringTable stringTable)
    {
        return specValuesTable.DecodeInstanceTable(x => DecodeSpecValue(x, stringTable));
    }

    /// <summary>
    /// Layout is id, identifier string index, title string index, then (value id, value string
    /// index) pairs. Example: [7, 3, 4, 10, 5, 11, 6] gives Id 7, Identifier stringTable[3], Title
    /// stringTable[4] and two values, 10 with stringTable[5] and 11 with stringTable[6].
    /// </summary>
    private static ServerSpecification DecodeSpecValue(int[] ints, StringTable stringTable)
    {
        var serverSpecValues = new ServerSpecification
        {
            Id = ints[0],
            Identifier = stringTable[ints[1]],
            Title = stringTable[ints[2]]
        };
        var values = new List<Value>();
        for (var i = 3; i < ints.Length; i += 2)
        {
            var value = new Value
            {
                Id = ints[i],
                ValueValue = stringTable[ints[i + 1]]
            };
            values.Add(value);
        }

        serverSpecValues.Values = values.ToArray();
        return serverSpecValues;
    }

    private static ServerLocation[] ExtractLocations(this CompactLocation locations, StringTable stringTable,
        RsvIntReader rsvIntReader)
    {
        // For each location, get its name

        var locationCountryNameIndexes = RsvDecode.DecodeRsvInts(locations.CountryNames.AsSpan(),
            rsvIntReader, isMappedKey: true);
        // The isMappedKey flags used here must match those BuildLocationTable used for each
        // column, or the columns decode to different numbers.
        var cityIds = RsvDecode.DecodeRsvInts(locations.CityIds.AsSpan(), rsvIntReader, isMappedKey: false);
        var ids = RsvDecode.DecodeRsvInts(locations.LocationIds.AsSpan(), rsvIntReader, isMappedKey: false);
        var countryIds = RsvDecode.DecodeRsvInts(locations.CountryIds.AsSpan(), rsvIntReader,
            isMappedKey: false);
        var subdivisionIds =
            RsvDecode.DecodeRsvInts(locations.SubdivisionIds.AsSpan(), rsvIntReader, isMappedKey: true);
        var subdivisionNameIndexes = RsvDecode.DecodeRsvInts(locations.SubdivisionNames.AsSpan(),
            rsvIntReader, isMappedKey: true);

        var latitudes = locations.Lats.AsSpan().ValuesToDoubleArray(separator: '|');
        var longitudes = locations.Longs.AsSpan().ValuesToDoubleArray(separator: '|');
        // The location count comes from cityIds, and every other column is read at the same i, so
        // each must have at least as many entries.
        var serverLocations = new ServerLocation[cityIds.Length];
        var cityNames = locations.CityNames.Split(separator: '|');
        // CityIdentifiers may be null, and then every region identifier stays null.
        var cityIdentifiers = locations.CityIdentifiers?.Split(separator: '|');
        var countryCodes = locations.CountryCodes.Split(separator: '|');
        var subdivisionNames = locations.SubdivisionCodes.Split(separator: '|');

        for (var i = 0; i < cityIds.Length; i++)
        {
            var locationId = ids[i];
            var countryId = countryIds[i];
            var fetchedCountryName = stringTable[locationCountryNameIndexes[i]];
            var countryCode = countryCodes[i];
            var subdivisionCode = subdivisionNames[i];
            var cityIdentifier = cityIdentifiers != null ? cityIdentifiers[i] : null;
            // An empty subdivision code means the location has no subdivision. The encoder writes
            // such a location as an empty code, id 0 and the empty-string name, so here it becomes
            // null again.
            var subdivision = string.IsNullOrEmpty(subdivisionCode)
                ? null
                : new ServerSubdivision
                {
                    Id = subdivisionIds[i],
                    Name = stringTable[subdivisionNameIndexes[i]],
                    Code = subdivisionCode
                };

            // The encoder writes a missing city identifier as empty text, so empty text is turned
            // back into null here.
            var location = new ServerLocation
            {
                Id = locationId,
                Latitude = latitudes[i],
                Longitude = longitudes[i],
                Country = new ServerCountry
                {
                    Id = countryId,
                    Name = fetchedCountryName,
                    Code = countryCode,
                    Subdivision = subdivision,
                    Region = new ServerRegion
                    {
                        Id = cityIds[i],
                        City = cityNames[i],
                        Identifier = string.IsNullOrEmpty(cityIdentifier) ? null : cityIdentifier
                    }
                }
            };

            serverLocations[i] = location;
        }

        return serverLocations;
    }

    /// <summary>
    /// Group keys are the group id lists themselves, so the decoded ints are used unchanged.
    /// </summary>
    private static int[][] BuildGroupTable(this InstanceTable<int[]> dataCollectorGroupTable)
    {
        return dataCollectorGroupTable.DecodeInstanceTable(i => i);
    }

    /// <summary>
    /// Techs, GroupIds and SpecIds hold indexes into the decoded technology, group and
    /// specification arrays. Only one location id is stored per server, so LocationIDs gets a
    /// one-element array.
    /// </summary>
    private static ServerV2 ExtractCollectorDataForServer(int index, ContentV2DataCollector dataCollector,
        ServerTechnologyV2[][] techEntries, int[][] groupIds, ServerSpecification[][] serverSpecValuesArray,
        bool decodeNames)
    {
        var status = (Status)dataCollector.Statuses[index];
        var station = dataCollector.Ips[index];
        var id = dataCollector.Ids[index];
        var name = decodeNames ? dataCollector.Names[index] : string.Empty;
        var hostName = decodeNames ? dataCollector.HostNames[index] : string.Empty;
        var techIndex = dataCollector.Techs[index];
        var load = dataCollector.Loads[index];
        var staticData = techEntries[techIndex];
        var groups = groupIds[dataCollector.GroupIds[index]];
        var serverSpecValues = serverSpecValuesArray[dataCollector.SpecIds[index]];
        var server = new ServerV2
        {
            Id = id,
            Status = status,
            Load = load,
            Name = name,
            HostName = hostName,
            Station = station,
            Technologies = staticData,
            GroupIDs = groups,
            LocationIDs = [dataCollector.LocationIds[index]],
            Specifications = serverSpecValues
        };
        return server;
    }

    private static ServerTechnologyV2[][] BuildTechTable(
        this InstanceTable<ServerTechnologyV2[]> dataCollectorTechnologiesTable, ServerMetadata[][] metadataEntries)
    {
        return dataCollectorTechnologiesTable.DecodeInstanceTable(instance => DecodeTechnology(instance, metadataEntries)
        );
    }

    /// <summary>
    /// The key holds (id, status, metadata index) triples. Example: [2, 1, 0, 5, 0, 3] gives two
    /// technologies: Id 2 with status 1 and metadataEntries[0], and Id 5 with status 0 and
    /// metadataEntries[3].
    /// </summary>
    private static ServerTechnologyV2[] DecodeTechnology(int[] instance, ServerMetadata[][] metadataEntries)
    {
        var serverTechnology = new ServerTechnologyV2[instance.Length / 3];
        var techIndex = 0;
        for (var i = 0; i < instance.Length; i += 3)
        {
            var id = instance[i];
            var status = instance[i + 1];
            var metadataIndex = instance[i + 2];
            serverTechnology[techIndex] = new ServerTechnologyV2
            {
                Id = id,
                Status = (Status)status,
                Metadata = metadataEntries[metadataIndex]
            };
            techIndex++;
        }

        return serverTechnology;
    }

    /// <summary>
    /// Each key is a comma-joined int list in the form CollectorEncode.CreateInstanceTable writes.
    /// Results keep key order, so entry i is what index i in the per-server lists refers to.
    /// </summary>
    private static T[] DecodeInstanceTable<T>(this InstanceTable<T> instanceTable, Func<int[], T> decodeFunc)
    {
        var keys = instanceTable.Keys;
        var entries = new T[keys.Length];
        for (var i = 0; i < keys.Length; i++)
        {
            var key = keys[i];
            // An empty key must give an empty array, because ValuesToIntArray returns one element,
            // 0, for empty text.
            var instance = string.IsNullOrEmpty(key) ? [] : key.AsSpan().ValuesToIntArray(separator: ',');
            var entry = decodeFunc(instance);
            entries[i] = entry;
        }

        return entries;
    }

    private static ServerMetadata[][] BuildMetadataTable(this InstanceTable<ServerMetadata[]> metaDataTable,
        StringTable stringTable)
    {
        return metaDataTable.DecodeInstanceTable(instance => MapMetadata(instance, stringTable)
        );
    }

    /// <summary>
    /// The instance holds (name index, value index) pairs into the string table's Values. Example:
    /// [4, 9] gives one entry named Values[4] with value Values[9].
    /// </summary>
    private static ServerMetadata[] MapMetadata(int[] instance, StringTable stringTable)
    {
        if (instance.Length == 0)
        {
            return Array.Empty<ServerMetadata>();
        }

        var metadata = new List<ServerMetadata>(instance.Length / 2);
        for (var i = 0; i < instance.Length; i += 2)
        {
            var nameIndex = instance[i];
            var valueIndex = instance[i + 1];
            var name = stringTable.Values[nameIndex];
            var value = stringTable.Values[valueIndex];
            metadata.Add(new ServerMetadata
            {
                Name = name,
                Value = value
            });
        }

        return metadata.ToArray();
    }

    internal static long ConvertIPToLong(string ipAddress)
    {
        if (!IPAddress.TryParse(ipAddress, out _))
        {
            return 0; // Invalid IP address format
        }

        var octets = ipAddress.AsSpan().ValuesToIntArray(separator: '.');

        // Calculate the 32-bit integer representation of the IP address
        return ((long)octets[0] << 24) + (octets[1] << 16) + (octets[2] << 8) + octets[3];
    }

    internal static string LongToIpString(long ipValue)
    {
        var octet4 = (int)(ipValue & 0xFF);
        var octet3 = (int)((ipValue & 0xFF00) >> 8);
        var octet2 = (int)((ipValue & 0xFF0000) >> 16);
        var octet1 = (int)((ipValue & 0xFF000000) >> 24);
        return $"{octet1}.{octet2}.{octet3}.{octet4}";
    }
}
