/*
 * Run-length and delta helpers for sequences of numbers. The run-length output alternates between
 * a literal block (a count followed by that many values) and a run (a length followed by the
 * repeated value).
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace BrareVan.LorbeRel.Connection.ServerListPayload.Validation.Formats;

internal static class RleEncoder
{
    /// <summary>
    /// Run-length-encode a long array.
    /// </summary>
    public static List<long> RleEncode(this IList<long> longs)
    {
        var resultItems = new List<long>();
        var pos = 0;

        // For example [1,2,2,2,3] encodes to 1,1 then 3,2 then 1,3, and [5,5] encodes to 0,2,5
        // because the literal block before a run can be empty. An empty list gives an empty
        // result.
        while (pos < longs.Count)
        {
            pos += AddNonRepeating(longs, pos, resultItems);
            // A list that ends in literals stops here, with no trailing run.
            if (pos == longs.Count) break;
            var runLength = RepeatingCount(longs, pos);
            resultItems.Add(runLength);
            resultItems.Add(longs[pos]);
            pos += runLength;
        }

        return resultItems;
    }

    /// <summary>
    /// Stores the first value, then each difference from the previous value; for example [10,12,15]
    /// gives [10,2,3]. The list needs at least one element.
    /// </summary>
    public static List<long> DeltaSeq(IList<long> arrayValues)
    {
        var result = new List<long>(arrayValues.Count);
        
        var previousValue = arrayValues[0];
        result.Add(previousValue);
        for (int i = 1; i < arrayValues.Count; i++)
        {
            var value = arrayValues[i];
            var difference = value - previousValue;
            result.Add(difference);
            previousValue = value;
        }

        return result;
    }

    /// <summary>
    /// Same as the long version, but widens each value to long before subtracting, so differences
    /// between large ints cannot overflow.
    /// </summary>
    public static List<long> DeltaSeq(IList<int> arrayValues)
    {
        var result = new List<long>(arrayValues.Count);
        
        long previousValue = arrayValues[0];
        result.Add(previousValue);
        for (int i = 1; i < arrayValues.Count; i++)
        {
            long value = arrayValues[i];
            long difference = value - previousValue;
            result.Add(difference);
            previousValue = value;
        }

        return result;
    }

    private static int RepeatingCount(IList<long> longs, int index)
    {
        var currentLong = longs[index];
        for (var x = index + 1; x < longs.Count; x++)
        {
            if (currentLong != longs[x]) return x - index;
        }

        return longs.Count - index;
    }

    private static int AddNonRepeating(IList<long> longs, int pos, List<long> resultItems)
    {
        var nonRepeatingCount = NonRepeatingCount(longs, pos);
        resultItems.Add(nonRepeatingCount);
        for (var i = 0; i < nonRepeatingCount; i++)
        {
            resultItems.Add(longs[i + pos]);
        }
        return nonRepeatingCount;
    }

    /// <summary>
    /// Counts the values before the first adjacent equal pair and leaves the first of that pair to
    /// start the run; returns 0 when a run starts at index.
    /// </summary>
    private static int NonRepeatingCount(IList<long> longs, int index)
    {
        var prev = longs[index];
        for (var x = index + 1; x < longs.Count; x++)
        {
            var current = longs[x];
            if (prev == current) return x - index - 1;
            prev = current;
        }

        return longs.Count - index;
    }
}
