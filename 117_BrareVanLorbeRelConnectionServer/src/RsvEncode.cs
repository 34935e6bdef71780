/*
 * Encodes a list as RSV text by taking its delta sequence, optionally run-length encoding it, and
 * writing each number as 5-bit digit groups; an empty list throws in DeltaSeq.
 */
using System.Collections.Generic;

namespace BrareVan.LorbeRel.Connection.ServerListPayload.Validation;
internal static class RsvEncode
{
    public static string EncodeRsv(this IList<int> values, bool rleEncode = true)
    {
        var sq = RleEncoder.DeltaSeq(values);
        return RsvLongWriter.WriteLongs(rleEncode ? sq.RleEncode() : sq);
    }

    public static string EncodeRsv(this IList<long> values, bool rleEncode = true)
    {
        var sq = RleEncoder.DeltaSeq(values);
        return RsvLongWriter.WriteLongs(rleEncode ? sq.RleEncode() : sq);
    }
}
