/*
 * Rebuilds a full server list payload from the column-wise collector form that CollectorEncode
 * produces. The shared instance tables are decoded first, in dependency order: metadata rows, then
 * technology rows that point at metadata rows, then specification values, then specification
 * arrays that point at those values, then group rows. Each server is then built from the same
 * index in every per-server column, looking up its row numbers in the decoded tables. Locations
 * are rebuilt from parallel pipe-separated and RSV-encoded columns, and both tables and locations
 * resolve their text through the collector's string table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using BrareVan.LorbeRel.Connection.ServerListPayload.Validation.Entities;
using BrareVan.LorbeRel.Connection.ServerListPayload.Validation.Extensions;
using BrareVan.LorbeRel.Connection.ServerListPayload.Validation.Encoder;
using BrareVan.LorbeRel.Connection.ServerListPayload.Version2;

namespace BrareVan.LorbeRel.Connection.ServerListPayload.Validation.Formats;

public static class CollectorDecode
{
    /// <summary>
    /// Goes through the collector form first, so the compact and collector inputs share one
    /// decoding path.
    /// </summary>
    public static Connection.ServerListPayload.ServerListPayload ToServerListPayload(this ServerListPayloadCompact compactPayload, bool decodeNames = true)
    {
        return compactPayload.ToServerCollector(decodeNames).ToServerListPayload(decodeNames);
    }

    public static Connection.ServerListPayload.ServerListPayload ToServerListPayload(this ContentV2DataCollector dataCollector, bool decodeNames = true)
    {
        // The Ids column sets the server count, and every other per-server column is read at the
        // same index, so each needs at least this many entries.
        int serverCount = dataCollector.Ids.Count;

        // Order matters here: technology rows store metadata row numbers, and specification arrays
        // store specification value row numbers, so each referenced table is built before the
        // table that points into it.
        ServerMetadata[][] metadataEntries = BuildMetadataTable(dataCollector.MetaDataTable, dataCollector.StringTable);
        ServerTechnologyV2[][] techEntries = BuildTechTable(dataCollector.TechnologiesTable, metadataEntries);
        ServerSpecification[] serverSpecValues = BuildSpecValues(dataCollector.SpecificationValuesTable, dataCollector.StringTable);
        ServerSpecification[][] serverSpecValuesArray = BuildSpecArray(dataCollector.SpecificationTable, serverSpecValues);
        int[][] groupIds = BuildGroupTable(dataCollector.GroupTable);
        // Servers that share a technology, group or specification row receive the same decoded
        // array instance, not separate copies.
        ServerV2[] servers = Enumerable.Range(0, serverCount)
            .Select(i => ExtractCollectorDataForServer(i, dataCollector, techEntries, groupIds, serverSpecValuesArray, decodeNames))
            .ToArray();

        // One reader serves all the integer location columns in turn.
        var rsvIntReader = new RsvIntReader();
        return new Connection.ServerListPayload.ServerListPayload()
        {
            Servers = servers,
            Technologies = dataCollector.Technologies,
            Groups = dataCollector.Groups,
            Locations = ExtractLocations(dataCollector.Locations, dataCollector.StringTable, rsvIntReader),
        };
    }

    private static ServerSpecification[][] BuildSpecArray(InstanceTable<ServerSpecification[]> specsArray, ServerSpecification[] serverSpecValues)
    {
        return DecodeInstanceTable(specsArray, x => DecodeSpecArray(x, serverSpecValues));
    }

    /// <summary>
    /// Each int is a row number in the decoded specification value table; for example [2,0] yields
    /// value row 2 and then value row 0.
    /// </summary>
    private static ServerSpecification[] DecodeSpecArray(int[] ids, ServerSpecification[] serverSpecValues)
    {
        return ids.SelectToArray(i => serverSpecValues[i]);
    }

    private static ServerSpecification[] BuildSpecValues(InstanceTable<ServerSpecification> specValuesTable, StringTable stringTable)
    {
        return DecodeInstanceTable(specValuesTable, x => DecodeSpecValue(x, stringTable));
    }

    /// <summary>
    /// Row layout is the id, the identifier string index, the title string index, then zero or more
    /// (value id, value string index) pairs, as written by ServerSpecificationId. For example
    /// 5,1,2,9,3 gives Id 5, Identifier and Title from strings 1 and 2, and one Value with Id 9 and
    /// text from string 3.
    /// </summary>
    private static ServerSpecification DecodeSpecValue(int[] ints, StringTable stringTable)
    {
        var spec = new ServerSpecification
        {
            Id = ints[0],
            Identifier = stringTable[ints[1]],
            Title = stringTable[ints[2]],
        };

        var valueItems = new List<Value>();
        // Steps through the pairs starting at index 3; a row with no pairs gives an empty Values
        // array.
        for (var i = 3; i < ints.Length; i += 2)
        {
            var value = new Value
            {
                Id = ints[i],
                ValueValue = stringTable[ints[i + 1]],
            };
            valueItems.Add(value);
        }
        spec.Values = valueItems.ToArray();

        return spec;
    }

    private static ServerLocation[] ExtractLocations(CompactLocation locations, StringTable stringTable, RsvIntReader rsvIntReader)
    {
        // Country names and both subdivision columns are run-length decoded and the other id
        // columns are not, which matches the EncodeRsv flags used when they were written.
        int[] countryNamesIds = locations.CountryNames.AsSpan().DecodeRsvInts(rsvIntReader);
        int[] cityIds = locations.CityIds.AsSpan().DecodeRsvInts(rsvIntReader, false);
        int[] locationIds = locations.LocationIds.AsSpan().DecodeRsvInts(rsvIntReader, false);
        int[] countryIds = locations.CountryIds.AsSpan().DecodeRsvInts(rsvIntReader, false);
        int[] subdivilsionIds = locations.SubdivisionIds.AsSpan().DecodeRsvInts(rsvIntReader);
        int[] subdivisionNames = locations.SubdivisionNames.AsSpan().DecodeRsvInts(rsvIntReader);
        double[] lats = locations.Lats.AsSpan().ValuesToDoubleArray('|');
        double[] longs = locations.Longs.AsSpan().ValuesToDoubleArray('|');

        // The city id column fixes the location count, and every other column is read at the same
        // index.
        ServerLocation[] serverLocations = new ServerLocation[cityIds.Length];

        string[] cityNames = locations.CityNames.Split('|');
        // This column may be absent, in which case every city identifier comes out null.
        string[]? cityIdentifiers = locations.CityIdentifiers?.Split('|');
        string[] countryCodes = locations.CountryCodes.Split('|');
        string[] subdivisionCodes = locations.SubdivisionCodes.Split('|');

        for (var i = 0; i < cityIds.Length; i++)
        {
            var locationId = locationIds[i];
            var countryId = countryIds[i];
            var countryName = stringTable[countryNamesIds[i]];
            var countryCode = countryCodes[i];
            var subdivisionCode = subdivisionCodes[i];
            var cityIdentifier = cityIdentifiers != null ? cityIdentifiers[i] : null;

            // An empty subdivision code marks a location with no subdivision, because the encoder
            // writes an empty code, a 0 id and an empty name in that case; the id and name are
            // then not read.
            ServerSubdivision? subdivision = string.IsNullOrEmpty(subdivisionCode)
                ? null
                : new ServerSubdivision
                {
                    Id = subdivilsionIds[i],
                    Name = stringTable[subdivisionNames[i]],
                    Code = subdivisionCode,
                };
            var parsedLocation = new ServerLocation
            {
                Id = locationId,
                Latitude = lats[i],
                Longitude = longs[i],
                Country = new ServerCountry
                {
                    Id = countryId,
                    Name = countryName,
                    Code = countryCode,
                    Subdivision = subdivision,
                    Region = new ServerRegion
                    {
                        Id = cityIds[i],
                        City = cityNames[i],
                        Identifier = string.IsNullOrEmpty(cityIdentifier) ? null : cityIdentifier,
                    },
                },
            };
            serverLocations[i] = parsedLocation;
        }

        return serverLocations;
    }

    private static int[][] BuildGroupTable(InstanceTable<int[]> dataCollectorGroupTable)
    {
        // Group rows are plain lists of group ids, so the parsed ints are kept as they are.
        return DecodeInstanceTable(dataCollectorGroupTable, i => i);
    }

    private static ServerV2 ExtractCollectorDataForServer(int index, ContentV2DataCollector dataCollector, ServerTechnologyV2[][] techEntries, int[][] groupIds, ServerSpecification[][] serverSpecValuesArray, bool decodeNames)
    {
        // Techs, GroupIds and SpecIds hold row numbers into the decoded shared tables, not the
        // values themselves.
        var serverStatus = (Status)dataCollector.Statuses[index];
        var ips = dataCollector.Ips[index];
        var serverId = dataCollector.Ids[index];
        // With decodeNames off, the name and host name become empty strings and the name columns
        // are not read.
        var name = decodeNames ? dataCollector.Names[index] : string.Empty;
        var hostName = decodeNames ? dataCollector.HostNames[index] : string.Empty;
        var techId = dataCollector.Techs[index];
        var serverLoad = dataCollector.Loads[index];
        var serverTechs = techEntries[techId];
        var serverGroupIds = groupIds[dataCollector.GroupIds[index]];
        var serverSpecs = serverSpecValuesArray[dataCollector.SpecIds[index]];

        return new ServerV2
        {
            Id = serverId,
            Status = serverStatus,
            Load = serverLoad,
            Name = name,
            HostName = hostName,
            Station = ips,
            Technologies = serverTechs,
            GroupIDs = serverGroupIds,
            LocationIDs = [dataCollector.LocationIds[index]],
            Specifications = serverSpecs,
        };
    }

    private static ServerTechnologyV2[][] BuildTechTable(InstanceTable<ServerTechnologyV2[]> dataCollectorTechnologiesTable, ServerMetadata[][] metadataEntries)
    {
        return DecodeInstanceTable(dataCollectorTechnologiesTable, instance => DecodeTechnology(instance, metadataEntries));
    }

    /// <summary>
    /// Rows are flat triples of technology id, status and metadata row number; for example
    /// 4,1,0,7,2,1 gives two technologies whose metadata come from rows 0 and 1.
    /// </summary>
    private static ServerTechnologyV2[] DecodeTechnology(int[] instance, ServerMetadata[][] metadataEntries)
    {
        var serverTechEntry = new ServerTechnologyV2[instance.Length / 3];
        var techOffsetIndex = 0;
        for (var i = 0; i < instance.Length; i += 3)
        {
            var dataId = instance[i];
            var status = (Status)instance[i + 1];
            var metadataRefId = instance[i + 2];
            serverTechEntry[techOffsetIndex] = new ServerTechnologyV2
            {
                Id = dataId,
                Status = status,
                Metadata = metadataEntries[metadataRefId],
            };
            techOffsetIndex++;
        }
        return serverTechEntry;
    }

    /// <summary>
    /// Each key is a comma-separated list of ints, and its position in Keys is the row number that
    /// other columns refer to, so the output order follows the Keys order.
    /// </summary>
    private static T[] DecodeInstanceTable<T>(InstanceTable<T> instanceTable, Func<int[], T> decodeFunc)
    {
        string[] instanceKeys = instanceTable.Keys;
        T[] instanceItems = new T[instanceKeys.Length];
        for (var i = 0; i < instanceKeys.Length; i++)
        {
            string encodedDataIds = instanceKeys[i];
            // Empty keys are handled here because ValuesToIntArray on an empty span returns one
            // element, 0, rather than an empty array.
            var offsetIds = string.IsNullOrEmpty(encodedDataIds)
                ? Array.Empty<int>()
                : encodedDataIds.AsSpan().ValuesToIntArray(',');
            var item = decodeFunc(offsetIds);
            instanceItems[i] = item;
        }
        return instanceItems;
    }

    private static ServerMetadata[][] BuildMetadataTable(InstanceTable<ServerMetadata[]> metaDataTable, StringTable stringTable)
    {
        return DecodeInstanceTable(metaDataTable, instance => MapMetadata(instance, stringTable));
    }

    /// <summary>
    /// Rows are flat pairs of name and value string indexes; for example 3,8 gives one item whose
    /// Name comes from string 3 and whose Value comes from string 8.
    /// </summary>
    private static ServerMetadata[] MapMetadata(int[] instance, StringTable stringTable)
    {
        // An empty key reaches here as a zero-length array and yields an empty metadata array.
        if (instance.Length == 0)
        {
            return [];
        }

        var metadataItems = new List<ServerMetadata>(instance.Length / 2);
        for (var i = 0; i < instance.Length; i += 2)
        {
            var nameIdOffset = instance[i];
            var valueIdOffset = instance[i + 1];

            var name = stringTable.Values[nameIdOffset];
            var value = stringTable.Values[valueIdOffset];
            metadataItems.Add(new ServerMetadata
            {
                Name = name,
                Value = value
            });
        }

        return metadataItems.ToArray();
    }

    internal static long ConvertIPToLong(string ipAddress)
    {
        if (!IPAddress.TryParse(ipAddress, out _))
        {
            return 0;
        }

        var bytes = ipAddress.AsSpan().ValuesToIntArray('.');
        if (bytes.Length != 4)
        {
            return 0;
        }

        return ((long)bytes[0] << 24) + (bytes[1] << 16) + (bytes[2] << 8) + bytes[3];
    }

    internal static string LongToIpString(long ipValue)
    {
        var otc = (int) (ipValue & 0x000000FF);
        var thr = (int) ((ipValue & 0x0000FF00) >> 8);
        var two = (int) ((ipValue & 0x00FF0000) >> 16);
        var one = (int) ((ipValue & 0xFF000000) >> 24);
        return $"{one}.{two}.{thr}.{otc}";
    }
}
