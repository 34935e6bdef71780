/*
 * Turns the compact payload's IP text, string list and optional name data into decoded lists. IPs
 * are RSV-decoded as longs and converted to strings, the strings fill a table, and names are
 * decoded only when requested.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BrareVan.LorbeRel.Connection.ServerListPayload.Validation;

internal record struct SecondaryTaskData(List<string> Names, List<string> HostNames, List<string> Ips, StringTable StringTable)
{
    public static SecondaryTaskData GetCompactNamesDataAsync(ServerNamesCompact serverNamesCompact, ReadOnlySpan<char> ipsRsvEncoded, string[] stringsTableItems, bool decodeNames)
    {
        // One reader is shared by both name decodes, which run one after the other.
        var intReader = new RsvIntReader();
        var ips = ipsRsvEncoded.DecodeRsvLongs();
        var ipsList = new List<string>(ips.Length);

        ipsList.AddRange(ips.Select(CollectorDecode.LongToIpString));
        var table = BuildStringTable(stringsTableItems);
        // Skipping name decoding leaves Names and HostNames empty, while the IPs and the table are
        // still filled.
        if (!decodeNames)
        {
            return new SecondaryTaskData(
                Names: new List<string>(),
                HostNames: new List<string>(),
                Ips: ipsList,
                StringTable: table);
        }

        var names = BuildServerNames(serverNamesCompact, intReader).ToList();
        var hostNames = BuildFullHostNames(serverNamesCompact, intReader).ToList();

        return new SecondaryTaskData(
            Names: names,
            HostNames: hostNames,
            Ips: ipsList,
            StringTable: table);
    }

    private static string[] BuildServerNames(ServerNamesCompact serverNames, RsvIntReader rsvIntReader)
        => serverNames.Names.DecodeNames(serverNames.LengthNames, rsvIntReader);

    private static IEnumerable<string> BuildFullHostNames(ServerNamesCompact serverNames, RsvIntReader rsvIntReader)
    {
        var hostNamesRaw = serverNames.HostNames.DecodeNames(serverNames.LengthHostNames, rsvIntReader);
        string domain = serverNames.Domain;
        // Host names were stored with their common suffix cut off, so appending Domain restores
        // each full name.
        return hostNamesRaw.Select(host => host + domain);
    }

    private static StringTable BuildStringTable(string[] compactDataStrings)
    {
        var stringTable = new StringTable(compactDataStrings.Length);
        stringTable.AddBulk(compactDataStrings);
        return stringTable;
    }
}
