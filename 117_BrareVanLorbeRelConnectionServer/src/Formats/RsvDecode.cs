/*
 * Extension wrappers that turn RSV text into int or long arrays, run-length decoding by default.
 */
using System;

namespace BrareVan.LorbeRel.Connection.ServerListPayload.Validation.Formats;

internal static class RsvDecode
{
    /// <summary>
    /// The caller supplies the int reader, so one reader can decode several columns, as
    /// ExtractLocations does.
    /// </summary>
    public static int[] DecodeRsvInts(this ReadOnlySpan<char> rsvValues, RsvIntReader rsvIntReader, bool rleDecode = true)
    {
        return rsvIntReader.ReadAndDecodeRleInts(rsvValues, rleDecode);
    }

    public static long[] DecodeRsvLongs(this ReadOnlySpan<char> rsvValues, bool rleDecode = true)
    {
        // Each call creates a fresh long reader, constructed with twice the input length.
        var reader = new RsvLongReader(rsvValues.Length * 2);
        return reader.ReadAndDecodeRleLongs(rsvValues, rleDecode);
    }

    public static long[] DecodeRsvLongs(this string rsvValues, bool rleDecode = true)
    {
        var reader = new RsvLongReader(rsvValues.Length * 2);
        return reader.ReadAndDecodeRleLongs(rsvValues, rleDecode);
    }
}
