/*
 * Writes each number as a variable-length group of RSV characters. The number is first mapped to a
 * non-negative value with its sign in the lowest bit, then emitted 5 bits at a time, lowest first.
 */
using System.Collections.Generic;
using System.Text;

namespace BrareVan.LorbeRel.Connection.ServerListPayload.Validation;

internal static class RsvLongWriter
{
    public static string WriteLongs(IList<long> deltaSeq)
    {
        StringBuilder builder = new StringBuilder(deltaSeq.Count * 2);
        WriteSequence32(builder, deltaSeq);

        return builder.ToString();
    }

    public static void WriteSequence32(StringBuilder writer, IList<long> deltaSeq)
    {
        foreach (var longItem in deltaSeq)
        {
            WriteSequence32Item(writer, longItem);
        }
    }

    /// <summary>
    /// Positive n becomes 2n, and zero or negative n becomes 2|n|+1: 3 gives 6, -3 gives 7, 0 gives
    /// 1.
    /// </summary>
    private static long EncodeSingleNumber(long longItem)
    {
        var number = longItem;

        if (number > 0)
        {
            // shift 1 bit left, free sign bit at the end
            return number << 1;
        }

        number = -number;

        // shift 1 bit left, make this number positive, free sign bit at the end and set sign bit
        return (number << 1) + 1;
    }

    private static void WriteSequence32Item(StringBuilder rsvWriter, long longItem)
    {
        long value = EncodeSingleNumber(longItem);
        char[] remainders = Rsv64Long.Remainders;
        const int shift = 5;
        const int limit = (1 << shift) - 1;

        while (value >= limit + 1)
        {
            long remainder = value & limit;
            value >>= shift;
            rsvWriter.Append(remainders[remainder]);
        }

        // Setting bit 32 marks the final character; 200 writes 'i' for 8, then 32|6 as 'M'.
        long remainderLast = limit + 1 | value;
        rsvWriter.Append(remainders[remainderLast]);
    }
}
