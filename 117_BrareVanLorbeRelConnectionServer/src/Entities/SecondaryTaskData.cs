/*
 * Rebuilds the secondary lists of a compact server list. IP numbers decoded from RSV become IP
 * strings, and the raw string items fill a StringTable. Only when asked, the prefix-minified
 * server names and domain-stripped host names are expanded back to full text. One RsvIntReader is
 * created per call and passed to both name decodes.
 */
using BrareVan.LorbeRel.Connection.ServerListPayload.Validation.Formats;

namespace BrareVan.LorbeRel.Connection.ServerListPayload.Validation.Entities;

internal record struct SecondaryTaskData(
    List<string> Names,
    List<string> HostNames,
    List<string> Ips,
    StringTable StringTable
)
{
    /// <summary>
    /// IPs and the string table are always built. With decodeNames false, the names and host names
    /// come back as empty lists, so callers must not index them per server.
    /// </summary>
    public static SecondaryTaskData GetCompactNamesDataAsync(
        ServerNamesCompact serverNamesCompact,
        ReadOnlySpan<char> ipsRsvEncoded,
        string[] stringsTableItems,
        bool decodeNames)
    {
        var rsvIntParser = new RsvIntReader();

        var ipsInLong = RsvDecode.DecodeRsvLongs(ipsRsvEncoded);
        var ipsParsed = new List<string>(ipsInLong.Length);
        ipsParsed.AddRange(ipsInLong.Select(CollectorDecode.LongToIpString));

        var stringTable = BuildStringTable(stringsTableItems);
        if (!decodeNames)
        {
            return new SecondaryTaskData(new List<string>(), new List<string>(), ipsParsed, stringTable);
        }

        var names = BuildServerNames(serverNamesCompact, rsvIntParser).ToList();
        var hostNames = BuildFullHostNames(serverNamesCompact, rsvIntParser).ToList();

        return new SecondaryTaskData(names, hostNames, ipsParsed, stringTable);
    }

    private static string[] BuildServerNames(
        ServerNamesCompact serverNames,
        RsvIntReader rsvIntReader
    )
    {
        return serverNames.Names.DecodeNames(serverNames.LengthNames, rsvIntReader);
    }

    private static IEnumerable<string> BuildFullHostNames
    (
        ServerNamesCompact serverNames,
        RsvIntReader rsvIntReader
    )
    {
        var hostNames = serverNames.HostNames.DecodeNames(serverNames.LengthHostNames, rsvIntReader);
        var domain = serverNames.Domain;
        // Re-appends the common suffix that ToCompactServerNamesData stripped from every host
        // name, so "a" plus ".x.com" gives "a.x.com"; the Select is lazy until the caller's
        // ToList.
        return hostNames.Select(host => host + domain);
    }

    private static StringTable BuildStringTable(string[] compactDataStrings)
    {
        var stringTable = new StringTable(compactDataStrings.Length);
        stringTable.AddBulk(compactDataStrings);
        return stringTable;
    }
}
