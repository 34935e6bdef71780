/*
 * Splits a separated span into ints or doubles without allocating substrings, sizing the result
 * from the separator count before parsing.
 */
using System;
using System.Runtime.CompilerServices;

namespace BrareVan.LorbeRel.Connection.ServerListPayload.Validation.Formats;

internal static class FastIntParser
{
    [MethodImpl(MethodImplOptions.AggressiveOptimization)]
    public static int[] ValuesToIntArray(this ReadOnlySpan<char> commaSeparatedInts, char separator)
    {
        // There is one more field than there are separators, so an empty span gives a single field
        // and "3,,7" gives three.
        var count = commaSeparatedInts.Count(separator);
        var intsCommaSplit = new int[count + 1];
        var workingArrayLocal = commaSeparatedInts;
        int value = 0;

        for (var i = 0; i <= count; i++)
        {
            var indexOf = workingArrayLocal.IndexOf(separator);
            if (indexOf != -1)
            {
                // TryParse writes 0 when it fails, so empty or invalid fields become 0; "3,,7"
                // yields [3, 0, 7].
                int.TryParse(workingArrayLocal.Slice(0, indexOf), out value);
                workingArrayLocal = workingArrayLocal.Slice(indexOf + 1);
            }
            else
            {
                // The last field has no trailing separator and takes the rest of the span.
                int.TryParse(workingArrayLocal, out value);
            }

            intsCommaSplit[i] = value;
        }

        return intsCommaSplit;
    }

    [MethodImpl(MethodImplOptions.AggressiveOptimization)]
    public static double[] ValuesToDoubleArray(this ReadOnlySpan<char> commaSeparatedInts, char separator)
    {
        var count = commaSeparatedInts.Count(separator);
        var intsCommaSplit = new double[count + 1];
        var workingArrayLocal = commaSeparatedInts;
        double value = 0;

        for (var i = 0; i <= count; i++)
        {
            var indexOf = workingArrayLocal.IndexOf(separator);
            if (indexOf != -1)
            {
                // Works the same way for doubles, with failed fields becoming 0; parsing with no
                // provider uses the current culture's number format.
                double.TryParse(workingArrayLocal.Slice(0, indexOf), out value);
                workingArrayLocal = workingArrayLocal.Slice(indexOf + 1);
            }
            else
            {
                double.TryParse(workingArrayLocal, out value);
            }

            intsCommaSplit[i] = value;
        }

        return intsCommaSplit;
    }
}
