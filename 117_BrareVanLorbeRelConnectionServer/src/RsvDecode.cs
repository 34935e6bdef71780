/*
 * Extension entry points that decode RSV text back to numbers by handing it to a reader, which
 * parses digits, optionally expands run-length groups and then sums the deltas.
 */
using System;

namespace BrareVan.LorbeRel.Connection.ServerListPayload.Validation;

internal static class RsvDecode
{
    /// <summary>
    /// The caller's reader is reused, so its internal buffers carry over between calls.
    /// </summary>
    public static int[] DecodeRsvInts(this ReadOnlySpan<char> rsvValues, RsvIntReader rsvIntReader, bool rleDecode = true)
    {
        return rsvIntReader.ReadAndDecodeRleInts(in rsvValues, rleDecode);
    }

    public static long[] DecodeRsvLongs(this ReadOnlySpan<char> rsvValues, bool rleDecode = true)
    {
        // lets take length expected more than twice
        RsvLongReader reader = new RsvLongReader(rsvValues.Length * 2);
        return reader.ReadAndDecodeRleLongs(in rsvValues, rleDecode);
    }

    public static long[] DecodeRsvLongs(this string rsvValues, bool rleDecode = true)
    {
        // lets take length expected more than twice
        RsvLongReader reader = new RsvLongReader(rsvValues.Length * 2);
        return reader.ReadAndDecodeRleLongs(rsvValues, rleDecode);
    }
}
