using System.Runtime.CompilerServices;

namespace BrareVan.LorbeRel.Connection.ServerListPayload.Validation.Formats;

/// <summary>
/// Reverses the number text into ints. Both result lists are reused between calls, so one instance
/// must not serve two decodes at once.
/// </summary>
internal sealed class RsvIntReader
{
    private readonly List<int> _resultStringInts = new();
    private readonly List<int> _resultInts = new();

    /// <summary>
    /// this method first decodes a base32 sequence to an array of integers
    /// then performs a two step decoding
    /// </summary>
    /// <returns>A list of decoded integers</returns>
    public int[] ReadAndDecodeRleInts(in ReadOnlySpan<char> rsvValues, bool rleDecode = true)
    {
        // Order is the reverse of encoding: digits, then run-length expansion, then the running
        // sum that undoes the deltas.
        var rsvInts = ReadNumberSequenceInts(rsvValues);
        return DecodeDeltaSeq(rleDecode
            ? RleDecode(rsvInts)
            : rsvInts
        ).ToArray();
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private List<int> ReadNumberSequenceInts(in ReadOnlySpan<char> sourceDigits)
    {
        var lookup = Rsv64Long.Lookup;
        var resultStringInts = _resultStringInts;
        // The returned list is this shared buffer, so the previous call's result is wiped here.
        resultStringInts.Clear();

        long longVal = 0;
        var shift = 0;

        // Each char yields at most one number, so the input length caps the output count and is
        // checked up front.
        ValidateSpaceForExtraLength(resultStringInts, sourceDigits.Length);

        foreach (var c in sourceDigits)
        {
            long val = lookup[c];
            // The flag bit marks the last digit of a number; digits before it carry the low bits
            // first.
            var final = (int)(val & RsvLongWriter.ContinueMask) != 0;
            // Each digit adds 5 bits above the ones already read, e.g. digits 3 then 1 with flag
            // give 3 + (1 << 5) = 35.
            var curNumberVal = (val & 0b00011111) << shift;
            shift += RsvLongWriter.Shift;
            longVal += curNumberVal;

            if (!final)
            {
                continue;
            }

            // Cast to int drops high bits if the stream held a value outside int range.
            var item = (int)RsvLongReader.DecodeSignedNumber(longVal);
            resultStringInts.Add(item);
            longVal = 0;
            shift = 0;
        }

        return resultStringInts;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static List<int> DecodeDeltaSeq(List<int> arrayValues)
    {
        var valuesCount = arrayValues.Count;
        if (valuesCount == 0)
        {
            return arrayValues; // Return early if the input array is empty
        }

        // The first value is absolute and later ones are deltas, e.g. [5, 2, -1] becomes [5, 7,
        // 6]. Sums are not overflow-checked.
        var previousValue = arrayValues[0];
        arrayValues[0] = previousValue; // Add previous value with index 0

        for (var i = 1; i < valuesCount; i++)
        {
            var curValue = previousValue + arrayValues[i];
            arrayValues[i] = curValue;
            previousValue = curValue;
        }

        return arrayValues;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private List<int> RleDecode(List<int> rleSource)
    {
        var resultSeq = _resultInts;
        resultSeq.Clear();

        var count = rleSource.Count;

        /*
         * Example encoded with RLE.
         * [3 aa bb cc 5 dd 2] - Filled two times
         * 3 < - Amount of operations (to write a value), total to be added 3
         * aa < - Numbers to be added in order
         * bb
         * cc
         * 5 < - Amount of operations (to write a value), total to be added 5
         * dd < - Value to repeat "to some amount"
         * 2:(9-7=2) ended here (9) < -- amount of items between, so we know exact amount of items to be filled. (fill with dd value)
         */

        var i = 0;
        while (i < count)
        {
            // Groups are a literal count, that many literals, then a repeat count and the value to
            // repeat. A stream may end right after the literals.
            var totalOpsToAddToSequence = rleSource[i];
            i += 1;

            // Checks the limit before adding, so an oversized or hostile count fails instead of
            // growing the list.
            ValidateSpaceForExtraLength(resultSeq, totalOpsToAddToSequence);
            for (var j = 0; j < totalOpsToAddToSequence; j++)
            {
                resultSeq.Add(rleSource[i]);
                i += 1;
            }

            // No repeat pair follows the last literal run.
            if (i >= count)
            {
                break;
            }

            var opsToRepeatValue = rleSource[i]; // encodedSizeFrequency
            i += 1;
            // A stream cut after the repeat count throws ArgumentOutOfRangeException here.
            var repeatValue = rleSource[i];
            i += 1;

            ValidateSpaceForExtraLength(resultSeq, opsToRepeatValue);
            for (var j = 0; j < opsToRepeatValue; j++)
            {
                resultSeq.Add(repeatValue);
            }
        }

        return resultSeq;
    }

    private static void ValidateSpaceForExtraLength(List<int> destination, int extraLength)
    {
        if ((long)destination.Count + extraLength > RsvLongReader.MaxLength)
        {
            throw new InvalidOperationException("Destination is too big");
        }
    }
}
