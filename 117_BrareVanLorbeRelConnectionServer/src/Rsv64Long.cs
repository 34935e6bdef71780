/*
 * Defines the 64-character digit alphabet shared by the writer and both readers: Remainders turns
 * a value 0–63 into a character, and Lookup turns a character code back into its value.
 */
using System.Diagnostics;

namespace BrareVan.LorbeRel.Connection.ServerListPayload.Validation;

internal static class Rsv64Long
{
    internal static readonly char[] Remainders = BuildRemaindersTable();
    internal static readonly int[] Lookup = BuildLookup();

    private static char[] BuildRemaindersTable()
    {
        char[] result = new char[64];
        for (int i = 0; i < result.Length; i++)
        {
            result[i] = DigitOfRemainder(i);
        }

        return result;
    }

    private static int[] BuildLookup()
    {
        // Assumes ASCII.
        int[] result = new int[256];
        for (int i = 0; i < 64; i++)
        {
            result[Remainders[i]] = (byte)i;
        }

        return result;
    }

    /// <summary>
    /// Values 0–25 give 'a'–'z', 26–51 give 'A'–'Z', and values from 52 upward count from '0'.
    /// </summary>
    private static char DigitOfRemainder(int remainder)
    {
        if (remainder < 26)
        {
            return (char)('a' + remainder);
        }
        else if (remainder < 52)
        {
            return (char)('A' + remainder - 26); // upper case
        }
        else
        {
            Debug.Assert(remainder is >= 52 and <= 63);
            return (char)('0' + remainder - 52);
        }
    }
}
