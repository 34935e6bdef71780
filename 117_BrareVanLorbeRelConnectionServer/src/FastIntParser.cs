/*
 * Splits a span on a separator and parses each piece as an int or a double, slicing the span
 * instead of allocating substrings. The array has one slot per separator plus one. A piece that
 * TryParse rejects, including an empty one, becomes 0: "3,,x,5" gives [3, 0, 0, 5] and empty input
 * gives [0]. Doubles parse with a null provider, so the current culture's number format applies.
 */
using System.Runtime.CompilerServices;

namespace BrareVan.LorbeRel.Connection.ServerListPayload.Validation;

internal static class FastIntParser
{
    [MethodImpl(MethodImplOptions.AggressiveOptimization)]
    public static int[] ValuesToIntArray(this ReadOnlySpan<char> commaSeparatedInts, char separator)
    {
        // Counting separators first sizes the result exactly, so no list has to grow while
        // parsing.
        var separatorCount = commaSeparatedInts.Count(separator);
        var items = new int[separatorCount + 1];
        var span = commaSeparatedInts;

        var i = 0;
        for (var j = 0; j <= separatorCount; j++)
        {
            var idIndex = span.IndexOf(separator);
            if (idIndex != -1)
            {
                // Slicing past the separator moves to the next piece without copying.
                int.TryParse(span[..idIndex], provider: null, out i);
                span = span[(idIndex + 1)..];
            }
            else
            {
                int.TryParse(span, provider: null,
                    out i); //Last substring - no commas left so we're safe without avoiding allocation
            }

            items[j] = i;
        }

        return items;
    }

    [MethodImpl(MethodImplOptions.AggressiveOptimization)]
    public static double[] ValuesToDoubleArray(this ReadOnlySpan<char> commaSeparatedInts, char separator)
    {
        var separatorCount = commaSeparatedInts.Count(separator);
        var items = new double[separatorCount + 1];
        var span = commaSeparatedInts;

        double i = 0;
        for (var j = 0; j <= separatorCount; j++)
        {
            var idIndex = span.IndexOf(separator);
            if (idIndex != -1)
            {
                double.TryParse(span[..idIndex], provider: null, out i);
                span = span[(idIndex + 1)..];
            }
            else
            {
                double.TryParse(span, provider: null,
                    out i); //Last substring - no commas left so we're safe without avoiding allocation
            }

            items[j] = i;
        }

        return items;
    }
}
