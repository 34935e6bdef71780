/*
 * Decodes RSV text into a long array: characters are gathered into signed numbers, run-length
 * groups are optionally expanded, and deltas are summed back. Both working lists are fields that
 * each call clears and reuses, so one instance serves one call at a time, and the returned array
 * is a copy. Every append goes through a length check that stops oversized input.
 */
using System;
using System.Collections.Generic;

namespace BrareVan.LorbeRel.Connection.ServerListPayload.Validation;

internal sealed class RsvLongReader
{
    public const int MaxLength = 50_000;

    private readonly List<long> _resultDecodedValues;
    private readonly List<long> _resultValues;

    /// <summary>
    /// Capacity only presizes the two working lists; they still grow as needed.
    /// </summary>
    public RsvLongReader(int capacity = 20)
    {
        _resultDecodedValues = new(capacity);
        _resultValues = new List<long>(capacity);
    }

    public long[] ReadAndDecodeRleLongs(string rsvValues, bool rleDecode = true)
    {
        return ReadAndDecodeRleLongs(rsvValues.AsSpan(), rleDecode);
    }

    public long[] ReadAndDecodeRleLongs(in ReadOnlySpan<char> rsvValues, bool rleDecode = true)
    {
        List<long> numberSequence = ReadNumberSequenceLongs(in rsvValues);
        var items = DecodeDeltaSeq(rleDecode ? RleDecode(numberSequence) : numberSequence);
        return items.ToArray();
    }

    /// <summary>
    /// The lowest bit is the sign and the rest is the magnitude: 6 gives 3, 7 gives -3, and 1 gives
    /// 0. RsvIntReader uses this as well.
    /// </summary>
    internal static long DecodeSignedNumber(long longItem, bool isSigned = true)
    {
        if (!isSigned)
        {
            return longItem;
        }

        bool isNegative = (longItem & 1) != 0;

        // remove flag in the end and shift number by 1
        long number = longItem >> 1;

        return isNegative ? -number : number;
    }

    private List<long> ReadNumberSequenceLongs(in ReadOnlySpan<char> sourceDigits)
    {
        int[] lookup = Rsv64Long.Lookup;
        List<long> resultValues = _resultDecodedValues;
        resultValues.Clear();

        long shiftedDigits = 0;
        int quantity = 0;
        // Bit 32 of a character's value ends the current number, and the lower 5 bits are placed
        // at increasing 5-bit offsets, so two characters cover values up to 1023.
        foreach (char c in sourceDigits)
        {
            long digit = lookup[c];
            var isLast = (digit & 0b100000) != 0;
            var item = (digit & 0b011111) << quantity;
            quantity += 5;
            shiftedDigits += item;
            if (isLast)
            {
                long number = DecodeSignedNumber(shiftedDigits, isSigned: true);
                AddLongWithValidateMaxLength(resultValues, number);
                shiftedDigits = 0;
                quantity = 0;
            }
        }

        return resultValues;
    }

    private static List<long> DecodeDeltaSeq(List<long> arrayValues)
    {
        if (arrayValues.Count == 0)
        {
            return arrayValues;
        }

        long length = arrayValues.Count;
        long last = arrayValues[0];

        arrayValues[0] = last;
        for (int i = 1; i < length; i++)
        {
            long value = arrayValues[i] + last;
            arrayValues[i] = value;
            last = value;
        }

        return arrayValues;
    }

    private List<long> RleDecode(List<long> rleSource)
    {
        List<long> destination = _resultValues;
        destination.Clear();

        int index = 0;
        // For example, [1,5,3,7,1,9] expands to [5,7,7,7,9]; if the input ends after a literal
        // group, the loop stops without a run pair.
        while (index < rleSource.Count)
        {
            var length = rleSource[index++];

            for (long i = 0; i < length; i++)
            {
                AddLongWithValidateMaxLength(destination, rleSource[index++]);
            }

            if (index >= rleSource.Count)
            {
                break;
            }

            long repeatingLength = rleSource[index++];
            long repeatingValue = rleSource[index++];

            for (long i = 0; i < repeatingLength; i++)
            {
                AddLongWithValidateMaxLength(destination, repeatingValue);
            }
        }

        return destination;
    }

    private static void AddLongWithValidateMaxLength(List<long> destination, long repeatingValue)
    {
        const int maxLength = MaxLength;
        // Because the check comes before the add, a list can reach 50,001 entries before the next
        // append throws.
        if (destination.Count > maxLength)
        {
            throw new InvalidOperationException($"Destination is too big");
        }

        destination.Add(repeatingValue);
    }
}
