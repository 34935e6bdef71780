/*
 * Decodes RSV text into an int array in three steps: digit characters are gathered into signed
 * numbers, run-length groups are optionally expanded, and deltas are summed back into absolute
 * values. Both lists are fields that every call clears and reuses, so an instance must not serve
 * two calls at once. Each step is capped at 50,000 entries.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace BrareVan.LorbeRel.Connection.ServerListPayload.Validation;

internal sealed class RsvIntReader
{
    private readonly List<int> _resultStringInts = [];
    private readonly List<int> _resultInts = [];

    public int[] ReadAndDecodeRleInts(in ReadOnlySpan<char> rsvValues, bool rleDecode = true)
    {
        List<int> numberSequence = ReadNumberSequenceInts(in rsvValues);
        var items = DecodeDeltaSeq(rleDecode ? RleDecode(numberSequence) : numberSequence);
        return items.ToArray();
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private List<int> ReadNumberSequenceInts(in ReadOnlySpan<char> sourceDigits)
    {
        int[] lookup = Rsv64Long.Lookup;
        List<int> resultValues = _resultStringInts;

        resultValues.Clear();

        long shiftedDigits = 0;
        int quantity = 0;
        // Every number uses at least one character, so the text length bounds the count, and text
        // longer than 50,000 characters is rejected before parsing.
        ValidateSpaceForExtraLength(resultValues, sourceDigits.Length);

        foreach (char c in sourceDigits)
        {
            // Each character carries 5 payload bits, lowest group first, and bit 32 marks the
            // number's last character; for example "iM" is 8 plus 6 shifted left by 5, which is
            // 200, and decodes to 100.
            long digit = lookup[c];
            bool isLast = (digit & 0b100000) != 0;
            var item = (digit & 0b011111) << quantity;
            quantity += 5;
            shiftedDigits += item;
            if (isLast)
            {
                long number = RsvLongReader.DecodeSignedNumber(shiftedDigits, isSigned: true);
                resultValues.Add((int)number);
                shiftedDigits = 0;
                quantity = 0;
            }
        }

        return resultValues;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static List<int> DecodeDeltaSeq(List<int> arrayValues)
    {
        // Summing in place turns [10,2,3] into [10,12,15].
        if (arrayValues.Count == 0)
        {
            return arrayValues;
        }

        long length = arrayValues.Count;
        long last = arrayValues[0];

        arrayValues[0] = (int)last;
        for (int i = 1; i < length; i++)
        {
            int value = arrayValues[i] + (int)last;
            arrayValues[i] = value;
            last = value;
        }

        return arrayValues;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private List<int> RleDecode(List<int> rleSource)
    {
        List<int> destination = _resultInts;
        destination.Clear();

        int index = 0;
        while (index < rleSource.Count)
        {
            // Each group is a literal count and that many values, optionally followed by a run
            // length and its value; counts are checked against the cap before anything is added.
            int length = rleSource[index++];

            ValidateSpaceForExtraLength(destination, length);

            for (int i = 0; i < length; i++)
            {
                destination.Add(rleSource[index++]);
            }

            if (index < rleSource.Count)
            {
                int repeatingSequenceLength = rleSource[index++];
                int repeatingValue = rleSource[index++];

                ValidateSpaceForExtraLength(destination, repeatingSequenceLength);

                for (int i = 0; i < repeatingSequenceLength; i++)
                {
                    destination.Add(repeatingValue);
                }
            }
        }

        return destination;
    }

    private static void ValidateSpaceForExtraLength(List<int> destination, int extraLength)
    {
        const int maxLength = 50000;

        if ((long)destination.Count + extraLength > maxLength)
        {
            throw new InvalidOperationException($"Destination is too big");
        }
    }
}
