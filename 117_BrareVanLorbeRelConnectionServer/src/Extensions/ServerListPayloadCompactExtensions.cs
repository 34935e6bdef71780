/*
 * Converts a server list payload to a compact form and back, and stores that form as
 * gzip-compressed JSON through the source-generated serializer context. Writing turns the payload
 * into a collector, then ToCompact builds lookup-table keys, RSV-encoded per-server columns and
 * minified names. Reading deserializes the same shape and accepts only version 1.3.0. It then
 * hands decoding to ToServerListPayload, turning every caught failure into a failed Result instead
 * of an exception.
 */
using System.IO.Compression;
using System.Text.Json;
using BrareVan.LorbeRel.Common.Results;
using BrareVan.LorbeRel.Connection.ServerListPayload.Validation.Encoder;
using BrareVan.LorbeRel.Connection.ServerListPayload.Validation.Entities;
using BrareVan.LorbeRel.Connection.ServerListPayload.Validation.Formats;
using BrareVan.LorbeRel.Connection.ServerListPayload.Version2;

namespace BrareVan.LorbeRel.Connection.ServerListPayload.Validation.Extensions;

public static class ServerListPayloadCompactExtensions
{
    public static ServerListPayloadCompact ToCompact(this ServerListPayload payload)
    {
        var collector = payload.ToServerCollector();
        return ToCompact(collector);
    }

    public static async Task WriteV2SnapshotCompact(this ServerListPayload payload, string filePath)
    {
        await using var cacheFileCompact = File.Create(filePath);
        var compactData = ToCompact(payload);
        // Declared after the file stream, so it is disposed first and flushes the gzip trailer
        // while the file is still open; the reverse order would flush into an already closed file.
        await using var compressor = new GZipStream(cacheFileCompact, CompressionMode.Compress);

        await JsonSerializer.SerializeAsync(
            compressor,
            compactData,
            SourceGenerationContext.Default.ServerListPayloadCompact
        ).ConfigureAwait(false);
    }

    /// <summary>
    /// decodeNames defaults to false and is forwarded unchanged to ToServerListPayload.
    /// </summary>
    public static async Task<Result<ServerListPayload>> ReadV2SnapshotCompact(this string filePath, bool decodeNames = false)
    {
        var jsonSerializationResult = await ReadJsonServerListPayloadCompact(filePath);
        if (!jsonSerializationResult.Success)
        {
            return jsonSerializationResult.AsError<ServerListPayload>();
        }

        var serverListPayloadCompact = jsonSerializationResult.Value;

        // Deserialization can yield a null object, so this single check covers both a null payload
        // and a missing Version field.
        if (serverListPayloadCompact?.Version is null)
        {
            return Result<ServerListPayload>.Fail("Version is not set");
        }

        Version? version = null;
        if (!Version.TryParse(serverListPayloadCompact.Version, out version))
        {
            return Result<ServerListPayload>.Fail("Version is not valid");
        }

        // Only an exact match passes. "1.3" parses to a Version with an undefined build and is not
        // equal to 1.3.0, and "1.4.0" is rejected too. ToCompact writes exactly "1.3.0".
        var minVersion = new Version("1.3.0");
        if (version != minVersion)
        {
            return Result<ServerListPayload>.Fail($"Version is not supported. We support: {minVersion} but got version: {version}");
        }

        // Any exception thrown while decoding the compact payload is reported as a failed Result
        // carrying the exception message.
        try
        {
            return Result<ServerListPayload>.Ok(serverListPayloadCompact.ToServerListPayload(decodeNames));
        }
        catch (Exception e)
        {
            return Result<ServerListPayload>.Fail($"Fail to decode server list payload compact. Error message: {e.Message}");
        }
    }

    /// <summary>
    /// Open, decompression and JSON errors are all caught here, so a missing file or corrupt
    /// archive becomes a failed Result rather than a thrown exception.
    /// </summary>
    private static async Task<Result<ServerListPayloadCompact>> ReadJsonServerListPayloadCompact(string filePath)
    {
        try
        {
            await using var cacheFileCompact = File.OpenRead(filePath);
            var decompressor = new GZipStream(cacheFileCompact, CompressionMode.Decompress);

            var serverListPayloadCompact = await JsonSerializer.DeserializeAsync(
                decompressor,
                SourceGenerationContext.Default.ServerListPayloadCompact
            ).ConfigureAwait(false);

            return Result<ServerListPayloadCompact>.Ok(serverListPayloadCompact);
        }
        catch (Exception e)
        {
            return Result<ServerListPayloadCompact>.Fail($"Fail to decode server list payload compact. Error message: {e.Message}");
        }
    }

    public static ServerListPayloadCompact ToCompact(this ContentV2DataCollector collector)
    {
        // This Version string must stay in step with the check in ReadV2SnapshotCompact, or
        // snapshots written here cannot be read back.
        var payloadData = new ServerListPayloadCompact
        {
            Version = "1.3.0",
            ServerData = BuildServerData(collector),
            Technologies = collector.Technologies,
            Groups = collector.Groups,
            Locations = collector.Locations,
            Strings = collector.StringTable.Values.ToArray(),
            Names = collector.ToCompactServerNamesData()
        };

        return payloadData;
    }

    private static ServerDataCompact BuildServerData(ContentV2DataCollector collector)
    {
        // Lookup tables are stored as their ReportKeys output. Per-server columns are
        // delta-encoded and RSV-written, and every column except Loads also goes through RLE. IP
        // strings are first turned into longs so they can share that numeric encoding.
        return new ServerDataCompact
        {
            GroupTable = collector.GroupTable.ReportKeys(),
            TechnologiesTable = collector.TechnologiesTable.ReportKeys(),
            SpecificationValuesTable = collector.SpecificationValuesTable.ReportKeys(),
            SpecificationTable = collector.SpecificationTable.ReportKeys(),
            MetaDataTable = collector.MetaDataTable.ReportKeys(),
            Ids = collector.Ids.EncodeRsv(),
            Ips = collector.Ips.ToArray()
                .SelectToArray(CollectorDecode.ConvertIPToLong)
                .EncodeRsv(),
            Loads = collector.Loads.EncodeRsv(false),
            Techs = collector.Techs.EncodeRsv(),
            LocationIds = collector.LocationIds.EncodeRsv(),
            GroupIds = collector.GroupIds.EncodeRsv(),
            SpecIds = collector.SpecIds.EncodeRsv(),
            Statuses = collector.Statuses.EncodeRsv()
        };
    }

    /// <summary>
    /// Names are prefix-minified against the previous name. Host names first lose the suffix shared
    /// by all of them, which is kept once as Domain, and are then prefix-minified. For example,
    /// "a.x.com" and "b.x.com" give Domain ".x.com" and host names "a" and "b".
    /// </summary>
    public static ServerNamesCompact ToCompactServerNamesData(this ContentV2DataCollector collector)
    {
        // minimize names by extracting common prefixes
        var serverNamesCompact = new ServerNamesCompact();
        (serverNamesCompact.Names, serverNamesCompact.LengthNames) = collector.Names.MinifyPrefixNames();

        // minimize host names by extracting common prefixes and suffixes
        serverNamesCompact.Domain = BuildCommonSuffixLen(collector.HostNames);
        // it[..^0] keeps the whole string, so an empty Domain leaves every host name unchanged.
        var domainLength = serverNamesCompact.Domain.Length;
        var hostNamesWithoutDomain = collector.HostNames.ToArray()
            .SelectToArray(it => it[..^domainLength]);
        (serverNamesCompact.HostNames, serverNamesCompact.LengthHostNames) = hostNamesWithoutDomain.MinifyPrefixNames();

        return serverNamesCompact;
    }

    /// <summary>
    /// Returns the longest suffix that every name shares with names[0]. With fewer than two names
    /// it returns an empty string, so nothing is stripped.
    /// </summary>
    private static string BuildCommonSuffixLen(List<string> names)
    {
        if (names.Count < 2)
        {
            return string.Empty;
        }

        var domain = names[0];
        var commonSuffixLength = StringPrefixExtensions.PostfixTexts(domain.AsSpan(), names[1]);

        for (var i = 1; i < names.Count; i++)
        {
            commonSuffixLength = Math.Min(
                commonSuffixLength,
                StringPrefixExtensions.PostfixTexts(domain, names[i])
            );
        }

        // If all names are equal, the whole name becomes the suffix and every stripped host name
        // is empty.
        return domain[^commonSuffixLength..];
    }
}
