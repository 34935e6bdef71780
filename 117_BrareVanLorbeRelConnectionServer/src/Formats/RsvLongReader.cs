namespace BrareVan.LorbeRel.Connection.ServerListPayload.Validation.Formats;

/// <summary>
/// Long version of the number reader. Output length is capped at MaxLength, and the result lists
/// are reused between calls.
/// </summary>
internal sealed class RsvLongReader
{
    /// <summary>
    /// Cap on decoded items that keeps corrupt or crafted input from using unbounded memory.
    /// </summary>
    public const int MaxLength = 50000;

    private readonly List<long> _resultValues;
    private readonly List<long> _resultDecodedValues;

    public RsvLongReader(int capacity = 20)
    {
        _resultDecodedValues = new List<long>(capacity);
        _resultValues = new List<long>(capacity);
    }

    public long[] ReadAndDecodeRleLongs(string rsvValues, bool rleDecode = true)
    {
        var rsvValuesSpan = rsvValues.AsSpan();
        return ReadAndDecodeRleLongs(rsvValuesSpan, rleDecode);
    }

    public long[] ReadAndDecodeRleLongs(in ReadOnlySpan<char> rsvValues, bool rleDecode = true)
    {
        var rsvLongs = ReadNumberSequenceLongs(rsvValues);
        return DecodeDeltaSeq(rleDecode
            ? RleDecode(rsvLongs)
            : rsvLongs
        ).ToArray();
    }

    /// <summary>
    /// Lowest bit is the sign and the rest is the magnitude, e.g. 7 gives -3 and 6 gives 3.
    /// </summary>
    internal static long DecodeSignedNumber(
        long longItem,
        bool isSigned = true)
    {
        if (!isSigned)
        {
            return longItem;
        }

        var isNegative = (longItem & RsvLongWriter.SignMask) != 0;
        var baseValue = longItem >> RsvLongWriter.NegativeShift;

        if (!isNegative)
        {
            return baseValue;
        }

        return -baseValue;
    }

    private List<long> ReadNumberSequenceLongs(in ReadOnlySpan<char> sourceDigits)
    {
        var lookup = Rsv64Long.Lookup;
        var resultDecodedValues = _resultDecodedValues;
        resultDecodedValues.Clear();

        long longVal = 0;
        var shift = 0;

        foreach (var c in sourceDigits)
        {
            long val = lookup[c];
            var final = (int)(val & RsvLongWriter.ContinueMask) != 0;
            var curNumberVal = (val & 0b00011111) << shift;
            shift += RsvLongWriter.Shift;
            longVal += curNumberVal;

            if (!final)
            {
                continue;
            }

            // The length check runs per item, since this reader takes no length up front.
            var item = DecodeSignedNumber(longVal);
            AddLongWithValidateMaxLength(resultDecodedValues, item);
            longVal = 0;
            shift = 0;
        }

        return resultDecodedValues;
    }

    private static List<long> DecodeDeltaSeq(List<long> arrayValues)
    {
        var valuesCount = arrayValues.Count;
        if (valuesCount == 0)
        {
            return arrayValues; // Return early if the input array is empty
        }

        // First value is absolute and the rest are deltas summed in place into the same list.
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

    private List<long> RleDecode(List<long> rleSource)
    {
        var resultSeq = _resultValues;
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
            var totalOpsToAddToSequence = rleSource[i];
            i += 1;

            // Literal count comes from the stream; a count larger than what remains throws
            // ArgumentOutOfRangeException when reading.
            for (long j = 0; j < totalOpsToAddToSequence; j++)
            {
                AddLongWithValidateMaxLength(resultSeq, rleSource[i]);
                i += 1;
            }

            // A stream may end after a literal run with no repeat pair.
            if (i >= count)
            {
                break;
            }

            var opsToRepeatValue = rleSource[i]; // encodedSizeFrequency
            i += 1;
            var repeatValue = rleSource[i];
            i += 1;

            for (long j = 0; j < opsToRepeatValue; j++)
            {
                AddLongWithValidateMaxLength(resultSeq, repeatValue);
            }
        }

        return resultSeq;
    }

    private static void AddLongWithValidateMaxLength(List<long> destination, long repeatingValue)
    {
        // Checks before adding, so the list can reach MaxLength + 1 items before this throws.
        if (destination.Count > MaxLength)
        {
            throw new InvalidOperationException("Destination is too big");
        }

        destination.Add(repeatingValue);
    }
}
