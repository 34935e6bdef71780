/*
 * Expands a ServerListPayloadCompact into a ContentV2DataCollector. ToServerCollector first passes
 * the compact names, the IP column and the string list to SecondaryTaskData. It then builds the
 * collector from the per-server columns and the '|'-separated tables, and finally copies the
 * decoded names, host names, IPs and string table onto it. Each per-server column becomes a list
 * through DecodeRsvInts. Each table string is split into InstanceTable keys whose position becomes
 * their index, while Groups, Locations and Technologies are assigned from the payload as they
 * stand.
 */
using System.Text.Json;
using System.Text.Json.Nodes;
using BrareVan.LorbeRel.Connection.ServerListPayload.Entities;
using BrareVan.LorbeRel.Connection.ServerListPayload.Validation.Entities;
using BrareVan.LorbeRel.Connection.ServerListPayload.Validation.Formats;
using BrareVan.LorbeRel.Connection.ServerListPayload.Version2;

namespace BrareVan.LorbeRel.Connection.ServerListPayload.Validation.Encoder;

internal static class CompactCollectorDecode
{
    public static ContentV2DataCollector ToServerCollector(this ServerListPayloadCompact compactData, bool decodeNames)
    {
        var serverData = compactData.ServerData!;
        // The null-forgiving operators are only a precondition: if ServerData is null, reading Ips
        // throws NullReferenceException before any decoding happens.
        var namesTask = SecondaryTaskData.GetCompactNamesDataAsync(
            compactData.Names!,
            compactData.ServerData!.Ips.AsSpan(),
            compactData.Strings,
            decodeNames
        );

        var serverDataCollector = BuildServerCollectorAsync(compactData, serverData);

        // These four properties are filled only here, after the collector is built, so callers of
        // BuildServerCollectorAsync alone get them unset.
        serverDataCollector.Names = namesTask.Names;
        serverDataCollector.HostNames = namesTask.HostNames;
        serverDataCollector.Ips = namesTask.Ips;
        serverDataCollector.StringTable = namesTask.StringTable;

        return serverDataCollector;
    }

    private static ContentV2DataCollector BuildServerCollectorAsync(
        ServerListPayloadCompact compactData,
        ServerDataCompact serverData
    )
    {
        // One reader instance is passed to every column and table decode below.
        var rsvIntReader = new RsvIntReader();
        var servers = new ContentV2DataCollector
        {
            Groups = compactData.Groups,
            Locations = compactData.Locations!,
            Ids = [.. serverData.Ids.AsSpan().DecodeRsvInts(rsvIntReader, true)],
            Loads = [.. serverData.Loads.AsSpan().DecodeRsvInts(rsvIntReader, false)],
            Techs = [.. serverData.Techs.AsSpan().DecodeRsvInts(rsvIntReader, true)],
            Statuses = [.. serverData.Statuses.AsSpan().DecodeRsvInts(rsvIntReader, true)],
            GroupIds = [.. serverData.GroupIds.AsSpan().DecodeRsvInts(rsvIntReader, true)],
            SpecIds = [.. serverData.SpecIds.AsSpan().DecodeRsvInts(rsvIntReader, true)],
            LocationIds = [.. serverData.LocationIds.AsSpan().DecodeRsvInts(rsvIntReader, true)],
            MetaDataTable = BuildInstanceTable<ServerMetadata[]>(
                //
                compactData.ServerData.MetaDataTable,
                rsvIntReader
            ),
            TechnologiesTable = BuildInstanceTable<ServerTechnologyV2[]>(
                //
                compactData.ServerData.TechnologiesTable,
                rsvIntReader
            ),
            SpecificationValuesTable = BuildInstanceTable<ServerSpecification>(
                //
                compactData.ServerData.SpecificationValuesTable,
                rsvIntReader
            ),
            SpecificationTable = BuildInstanceTable<ServerSpecification[]>(
                //
                compactData.ServerData.SpecificationTable,
                rsvIntReader
            ),
            GroupTable = BuildInstanceTable<int[]>(
                //
                compactData.ServerData.GroupTable,
                rsvIntReader
            ),
            Technologies = compactData.Technologies,
        };
        return servers;
    }

    private static InstanceTable<T> BuildInstanceTable<T>(string? metaDataItems, RsvIntReader rsvIntReader)
    {
        var table = new InstanceTable<T>(_ => "");
        ReadOnlySpan<char> span = metaDataItems;
        // With n separators there are n + 1 segments, so the loop runs n + 1 times; a null or
        // empty string still yields one key, built from the empty span.
        var max = span.Count('|');

        // Example: "2,3|4,1,7" has one '|', so the loop runs twice, and the segments "2,3" and
        // "4,1,7" become keys with indices 0 and 1.
        for (var i = 0; i <= max; ++i)
        {
            var separatorIndex = span.IndexOf('|');
            var key = RsvMappedKey(separatorIndex == -1 ? span : span[..separatorIndex], rsvIntReader);
            // Dictionary.Add throws if two segments decode to the same key.
            table.Add(key);

            if (separatorIndex != -1)
            {
                // When no separator is left, the span stays as it is, which only happens on the
                // last pass.
                span = span[(separatorIndex + 1)..];
            }
        }

        return table;
    }

    private static string RsvMappedKey(ReadOnlySpan<char> commaSeparatedInts, RsvIntReader rsvIntReader)
    {
        // The decoded integers are rejoined with commas, so keys keep the comma-list shape of the
        // input segment.
        return string.Join(',', commaSeparatedInts.DecodeRsvInts(rsvIntReader, false));
    }
}
