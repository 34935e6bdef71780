/*
 * Converts a server list to and from a gzip-compressed JSON snapshot of its compact form. Writing
 * goes from payload to collector to compact object, then through the source-generated JSON
 * serialiser and gzip into the file. Reading reverses this and rebuilds the payload, decoding
 * names only on request. Compacting encodes per-server columns as RSV text and strips a shared
 * suffix from host names before both name lists are minified.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Connection.ServerListPayload.Validation.Extensions;

namespace BrareVan.LorbeRel.Connection.ServerListPayload.Validation;

public static class ServerListPayloadCompactExtensions
{
    public static async Task WriteV2SnapshotCompact(this ServerListPayload payload, string filePath)
    {
        await using var cacheFileCompact = File.Create(filePath);
        ServerListPayloadCompact compact = payload.ToCompact();
        // Because it is declared after the file stream, the gzip stream is disposed first, so its
        // final block is flushed before the file closes.
        await using var compressor = new GZipStream(cacheFileCompact, CompressionMode.Compress);
        await JsonSerializer.SerializeAsync(compressor, compact, SourceGenerationContext.Default.ServerListPayloadCompact).ConfigureAwait(false);
    }

    public static async Task<ServerListPayload> ReadV2SnapshotCompact(this string filePath, bool decodeNames = false)
    {
        await using var cacheFileCompact = File.OpenRead(filePath);
        var payload = await JsonSerializer.DeserializeAsync<ServerListPayloadCompact>(new GZipStream(cacheFileCompact, CompressionMode.Decompress), SourceGenerationContext.Default.ServerListPayloadCompact).ConfigureAwait(false);
        return payload!.ToServerListPayload(decodeNames);
    }

    public static ServerListPayloadCompact ToCompact(this ServerListPayload payload)
    {
        return CollectorEncode.ToServerCollector(payload).ToCompact();
    }

    public static ServerListPayloadCompact ToCompact(this ContentV2DataCollector collector)
    {
        return new ServerListPayloadCompact()
        {
            ServerData = BuildServerData(collector),
            Technologies = collector.Technologies,
            Groups = collector.Groups,
            Locations = collector.Locations,
            Strings = collector.StringTable.Values.ToArray(),
            Names = collector.ToCompactServerNamesData(),
        };
    }

    private static ServerDataCompact BuildServerData(ContentV2DataCollector collector)
    {
        // Table fields hold each table's keys in report form. Column fields are delta-encoded, all
        // but Loads are also run-length encoded, and IPs are converted to longs first so they
        // share the numeric encoding.
        return new ServerDataCompact()
        {
            GroupTable = collector.GroupTable.ReportKeys(),
            MetaDataTable = collector.MetaDataTable.ReportKeys(),
            TechnologiesTable = collector.TechnologiesTable.ReportKeys(),
            SpecificationValuesTable = collector.SpecificationValuesTable.ReportKeys(),
            SpecificationTable = collector.SpecificationTable.ReportKeys(),

            Ids = collector.Ids.EncodeRsv(rleEncode: true),
            Ips = collector.Ips.ToArray().SelectToArray(CollectorDecode.ConvertIPToLong).EncodeRsv(rleEncode: true),
            Loads = collector.Loads.EncodeRsv(rleEncode: false),
            Techs = collector.Techs.EncodeRsv(rleEncode: true),
            LocationIds = collector.LocationIds.EncodeRsv(rleEncode: true),
            GroupIds = collector.GroupIds.EncodeRsv(rleEncode: true),
            SpecIds = collector.SpecIds.EncodeRsv(rleEncode: true),
            Statuses = collector.Statuses.EncodeRsv(rleEncode: true),
        };
    }

    public static ServerNamesCompact ToCompactServerNamesData(this ContentV2DataCollector collector)
    {
        var result = new ServerNamesCompact();
        (result.Names, result.LengthNames) = collector.Names.MinifyPrefixNames();

        // Domain is the suffix shared by all host names; with fewer than two names it is empty and
        // each host name is kept whole, since cutting zero characters changes nothing.
        result.Domain = BuildCommonSuffixLen(collector.HostNames);

        // Each host name loses exactly Domain.Length trailing characters before minification,
        // which SecondaryTaskData reverses by appending Domain.
        int domainLength = result.Domain.Length;
        (result.HostNames, result.LengthHostNames) = collector.HostNames
            .ToArray()
            .SelectToArray(it => it[..^domainLength])
            .MinifyPrefixNames();

        return result;
    }

    private static string BuildCommonSuffixLen(List<string> names)
    {
        if (names.Count < 2)
        {
            return string.Empty;
        }

        // The shared length is the smallest result of comparing the first name with every other
        // name, and the suffix is that many trailing characters of the first name.
        string firstName = names[0];
        int length = firstName.AsSpan().PostfixTexts(names[1].AsSpan());
        for (int i = 1; i < names.Count; i++)
        {
            length = Math.Min(length, firstName.AsSpan().PostfixTexts(names[i].AsSpan()));
        }

        return firstName[^length..];
    }
}
