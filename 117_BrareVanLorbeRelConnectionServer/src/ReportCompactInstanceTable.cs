/*
 * Reports an instance table's keys as one '|'-joined string, where each key of comma-separated
 * ints becomes delta-encoded RSV text without run-length encoding; an empty key stays empty.
 */
using System;
using System.Linq;

namespace BrareVan.LorbeRel.Connection.ServerListPayload.Validation;
internal static class ReportCompactInstanceTable
{
    public static string ReportKeys<T>(this InstanceTable<T> values)
    {
        return string.Join('|', values.Keys.Select(key => key.AsSpan().RsvMappedKeySpan()));
    }

    private static string RsvMappedKeySpan(this ReadOnlySpan<char> commaSeparatedInts)
    {
        return commaSeparatedInts.Length == 0 ? string.Empty : commaSeparatedInts.ValuesToIntArray(',').EncodeRsv(false);
    }
}
