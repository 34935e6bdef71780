/*
 * Renders an instance table's keys as one '|'-joined string, re-encoding each comma-separated key
 * in RSV form without run-length encoding.
 */
using System;
using System.Linq;
using BrareVan.LorbeRel.Connection.ServerListPayload.Validation.Encoder;

namespace BrareVan.LorbeRel.Connection.ServerListPayload.Validation.Formats;

internal static class ReportCompactInstanceTable
{
    public static string ReportKeys<T>(this InstanceTable<T> values)
    {
        return string.Join('|', values.Keys.Select(key => key.AsSpan().RsvMappedKeySpan()));
    }

    private static string RsvMappedKeySpan(this ReadOnlySpan<char> commaSeparatedInts)
    {
        // Checked here because ValuesToIntArray would turn an empty key into a single 0.
        if (commaSeparatedInts.Length == 0) return string.Empty;
        var splitValues = commaSeparatedInts.ValuesToIntArray(',');
        return splitValues.EncodeRsv(false);
    }
}
