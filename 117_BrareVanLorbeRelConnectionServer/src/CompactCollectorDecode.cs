/*
 * Decodes a ServerListPayloadCompact into a ContentV2DataCollector. Per-server columns are decoded
 * from their encoded strings into lists. Each instance table is rebuilt from a pipe-separated
 * string into comma-joined int keys. Names, host names, IPs and the string table come from
 * SecondaryTaskData and are set on the collector after the rest is built. Groups, technologies and
 * locations are passed through unchanged for CollectorDecode to expand.
 */
using System.Runtime.CompilerServices;
using BrareVan.LorbeRel.Connection.ServerListPayload.Validation.Extensions;
using BrareVan.LorbeRel.Connection.ServerListPayload.Version2;

namespace BrareVan.LorbeRel.Connection.ServerListPayload.Validation;

internal static class CompactCollectorDecode
{
    public static ContentV2DataCollector ToServerCollector(this ServerListPayloadCompact compactData, bool decodeNames)
    {
        var serverData = compactData.ServerData;
        // The name, IP and string data come from this call, and the collector built next receives
        // them afterwards, replacing its default empty lists and string table.
        var secondaryTaskData =
            SecondaryTaskData.GetCompactNamesDataAsync(compactData.Names, compactData.ServerData.Ips.AsSpan(),
                compactData.Strings, decodeNames);
        var dataCollector = BuildServerCollectorAsync(compactData, serverData);
        dataCollector.Names = secondaryTaskData.Names;
        dataCollector.HostNames = secondaryTaskData.HostNames;
        dataCollector.Ips = secondaryTaskData.Ips;
        dataCollector.StringTable = secondaryTaskData.StringTable;
        return dataCollector;
    }

    private static ContentV2DataCollector BuildServerCollectorAsync(ServerListPayloadCompact compactData,
        ServerDataCompact serverData)
    {
        // One reader is shared by every column decode in this collector.
        var rsvIntReader = new RsvIntReader();
        return new ContentV2DataCollector
        {
            Groups = compactData.Groups,
            Locations = compactData.Locations,
            Ids = RsvDecode.DecodeRsvInts(serverData.Ids.AsSpan(), rsvIntReader, isMappedKey: true).ToList(),
            Loads = RsvDecode.DecodeRsvInts(serverData.Loads.AsSpan(), rsvIntReader, isMappedKey: false).ToList(),
            Techs = RsvDecode.DecodeRsvInts(serverData.Techs.AsSpan(), rsvIntReader, isMappedKey: true).ToList(),
            Statuses = RsvDecode.DecodeRsvInts(serverData.Statuses.AsSpan(), rsvIntReader, isMappedKey: true).ToList(),
            GroupIds = RsvDecode.DecodeRsvInts(serverData.GroupIds.AsSpan(), rsvIntReader, isMappedKey: true).ToList(),
            SpecIds = RsvDecode.DecodeRsvInts(serverData.SpecIds.AsSpan(), rsvIntReader, isMappedKey: true).ToList(),
            LocationIds = RsvDecode.DecodeRsvInts(serverData.LocationIds.AsSpan(), rsvIntReader, isMappedKey: true)
                .ToList(),
            MetaDataTable = BuildInstanceTable<ServerMetadata[]>(compactData.ServerData.MetaDataTable, rsvIntReader),
            TechnologiesTable =
                BuildInstanceTable<ServerTechnologyV2[]>(compactData.ServerData.TechnologiesTable, rsvIntReader),
            SpecificationValuesTable =
                BuildInstanceTable<ServerSpecification>(compactData.ServerData.SpecificationValuesTable,
                    rsvIntReader),
            SpecificationTable =
                BuildInstanceTable<ServerSpecification[]>(compactData.ServerData.SpecificationTable, rsvIntReader),
            GroupTable = BuildInstanceTable<int[]>(compactData.ServerData.GroupTable, rsvIntReader),
            Technologies = compactData.Technologies
        };
    }

    /// <summary>
    /// The key function returns "" because keys are added already built, not derived from values.
    /// The loop runs once per '|' plus one, so an empty string yields one empty key and "a|b"
    /// yields two. Each segment is decoded and rejoined with commas, the same key form that
    /// CreateInstanceTable writes and DecodeInstanceTable reads.
    /// </summary>
    private static InstanceTable<T> BuildInstanceTable<T>(string metaDataItems, RsvIntReader rsvIntReader)
    {
        var metaDataTable = new InstanceTable<T>(_ => "");
        var span = metaDataItems.AsSpan();
        var mappedStringCount = span.Count('|');
        for (var i = 0; i <= mappedStringCount; i++)
        {
            var separator = span.IndexOf('|');
            var rsvMapped = RsvMappedKey(separator == -1 ? span : span[..separator], rsvIntReader);
            metaDataTable.Add(rsvMapped);
            if (separator != -1)
            {
                // Moves past the separator so the next pass sees the following segment; the last
                // segment has no separator and leaves the span as is.
                span = span[(separator + 1)..];
            }
        }

        return metaDataTable;
    }

    private static string RsvMappedKey(ReadOnlySpan<char> commaSeparatedInts, RsvIntReader rsvIntReader)
    {
        var result = RsvDecode.DecodeRsvInts(commaSeparatedInts, rsvIntReader, isMappedKey: false);
        return string.Join(separator: ',', result);
    }
}
