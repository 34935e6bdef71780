/*
 * Writes signed longs as RSV text. Each value is first mapped to a non-negative number: the
 * magnitude is shifted left one bit, and the low bit is set for non-positive values. It is then
 * emitted as 5-bit groups, least significant first, each picked from Rsv64Long.Remainders. The
 * last group also carries ContinueMask, bit 5, which marks where the value ends for the readers.
 */
using System.Text;

namespace BrareVan.LorbeRel.Connection.ServerListPayload.Validation.Formats;

internal static class RsvLongWriter
{
    public const int NegativeShift = 1;
    public const long SignMask = 1;
    public const int Shift = 5;
    public const long ContinueMask = 0b0010_0000;


    public static string WriteLongs(IList<long> deltaSeq)
    {
        var writer = new StringBuilder(deltaSeq.Count * 2); // magic number 2
        WriteSequence32(writer, deltaSeq);
        return writer.ToString();
    }

    public static void WriteSequence32(StringBuilder writer, IList<long> deltaSeq)
    {
        foreach (var valueItem in deltaSeq)
        {
            WriteSequence32Item(writer, valueItem);
        }
    }

    /// <summary>
    /// Zero takes the second branch and becomes 1, which DecodeSignedNumber turns back into -0,
    /// that is 0. For example, 3 becomes 6 and -3 becomes 7.
    /// </summary>
    private static long EncodeSingleNumber(long longItem)
    {
        var value = longItem;
        if (value > 0)
        {
            return value << NegativeShift;
        }

        value = -value;
        value = (value << NegativeShift) + SignMask;

        return value;
    }

    private static void WriteSequence32Item(
        StringBuilder rsvWriter,
        long longItem
    )
    {
        var value = EncodeSingleNumber(longItem);

        var remainders = Rsv64Long.Remainders;
        // Example: 20 encodes to 40. 40 & 31 = 8 is appended and 40 >> 5 = 1 is below 32, so the
        // final character is remainders[32 | 1 = 33].
        while (value >= 32)
        {
            var rem = value & 0b11111;
            value >>= Shift;
            rsvWriter.Append(remainders[rem]);
        }

        var lastVal = ContinueMask | value;
        rsvWriter.Append(remainders[lastVal]);
    }
}
