/*
 * Encodes int or long sequences as RSV text. Values become a delta sequence, are optionally
 * run-length encoded, and are written by RsvLongWriter.WriteLongs. Passing false skips only the
 * RLE step, so the matching reader call must skip RLE decoding as well.
 */
using BrareVan.LorbeRel.Connection.ServerListPayload.Validation.Extensions;

namespace BrareVan.LorbeRel.Connection.ServerListPayload.Validation.Formats;

internal static class RsvEncode
{
    public static string EncodeRsv(this IList<int> values, bool rleEncode = true)
    {
        var deltaSeq = RleEncoder.DeltaSeq(values);
        return RsvLongWriter.WriteLongs(rleEncode ? RleEncoder.RleEncode(deltaSeq) : deltaSeq);
    }

    public static string EncodeRsv(this IList<long> values, bool rleEncode = true)
    {
        var deltaSeq = RleEncoder.DeltaSeq(values);
        return RsvLongWriter.WriteLongs(rleEncode ? RleEncoder.RleEncode(deltaSeq) : deltaSeq);
    }
}
