/*
 * Prepares number sequences for RSV text in two stages. DeltaSeq keeps the first value and
 * replaces each later one with its difference from the previous value. RleEncode splits a sequence
 * into alternating groups: a literal count followed by that many values, then a run length
 * followed by the repeated value. The readers undo the run-length step first and then sum the
 * deltas back.
 */
using System.Collections.Generic;

namespace BrareVan.LorbeRel.Connection.ServerListPayload.Validation;
internal static class RleEncoder
{
    /// <summary>
    /// Worked example: [5,7,7,7,9] gives [1,5,3,7,1,9], which is one literal 5, three 7s, then one
    /// literal 9. [7,7] gives [0,2,7] because the literal count can be zero, and an empty list
    /// yields an empty result.
    /// </summary>
    public static List<long> RleEncode(this IList<long> longs)
    {
        List<long> resultItems = [];

        // process repeating and non repeating items simultaneously
        int position = 0;
        while (position < longs.Count)
        {
            // find non repeating items
            position += AddNonRepeating(longs, position, resultItems);
            // A sequence that ends with literals has no trailing run pair, which the decoders
            // detect by running out of input.
            if (position == longs.Count)
            {
                break;
            }

            // find repeating items
            int rr = RepeatingCount(longs, position);
            resultItems.Add(rr);

            resultItems.Add(longs[position]);

            // continue
            position += rr;
        }

        return resultItems;
    }

    /// <summary>
    /// Example: [10,12,15] becomes [10,2,3]; an empty list throws because element 0 is read
    /// unconditionally.
    /// </summary>
    public static List<long> DeltaSeq(IList<long> arrayValues)
    {
        List<long> result = new List<long>(arrayValues.Count);

        long last = arrayValues[0];
        result.Add(last);
        for (int i = 1; i < arrayValues.Count; i++)
        {
            long next = arrayValues[i];
            long delta = next - last;
            result.Add(delta);
            last = next;
        }

        return result;
    }

    /// <summary>
    /// Widening each int to long before subtracting keeps differences such as int.MaxValue minus
    /// int.MinValue exact.
    /// </summary>
    public static List<long> DeltaSeq(IList<int> arrayValues)
    {
        List<long> result = new List<long>(arrayValues.Count);

        long last = arrayValues[0];
        result.Add(last);
        for (int i = 1; i < arrayValues.Count; i++)
        {
            long next = arrayValues[i];
            long delta = next - last;
            result.Add(delta);
            last = next;
        }

        return result;
    }

    private static int RepeatingCount(IList<long> longs, int index)
    {
        long first = longs[index];
        for (int position = index + 1; position < longs.Count; position++)
        {
            if (first != longs[position])
            {
                return position - index;
            }
        }

        return longs.Count - index;
    }

    // Write count of non repeating items and the items themselves
    // return the count of processed items
    private static int AddNonRepeating(IList<long> longs, int pos, List<long> resultItems)
    {
        int nonRepeatingCount = NonRepeatingCount(longs, pos);
        resultItems.Add(nonRepeatingCount);
        for (int i = 0; i < nonRepeatingCount; i++)
        {
            resultItems.Add(longs[i + pos]);
        }

        return nonRepeatingCount;
    }

    // get count of non repeating items in [index;) sequence
    private static int NonRepeatingCount(IList<long> longs, int index)
    {
        long first = longs[index];

        for (int position = index + 1; position < longs.Count; position++)
        {
            long nextValue = longs[position];
            if (first == nextValue)
            {
                // Stops one before the first of two equal neighbours, so that pair starts the
                // following run.
                return position - index - 1;
            }

            first = nextValue;
        }

        return longs.Count - index;
    }
}
