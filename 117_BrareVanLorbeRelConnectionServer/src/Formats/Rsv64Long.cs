/*
 * Builds the 64-symbol digit alphabet used by the RSV format, along with its reverse lookup table.
 */
namespace BrareVan.LorbeRel.Connection.ServerListPayload.Validation.Formats;

internal static class Rsv64Long
{
    // 64 possible values per digit
    internal static readonly char[] Remainders = BuildRemaindersTable();

    // 0-255 range represented as char. Index should only be accessed with char values.
    internal static readonly int[] Lookup  = BuildLookup();

    private static char[] BuildRemaindersTable()
    {
        var buffer = new char[64];

        // Digit values 0–25 map to a–z, 26–51 to A–Z, and 52–63 to the characters from '0' upward,
        // so 62 and 63 become ':' and ';'.
        for (int remainder = 0; remainder < buffer.Length; remainder++)
        {
            buffer[remainder] = DigitOfRemainder(remainder);
        }

        return buffer;
    }
    private static int[] BuildLookup()
    {
        // Characters outside the alphabet look up as 0, and char codes above 255 fall outside the
        // table.
        var remLookup = new int[256];

        for (var digit = 0; digit < 64; digit++)
        {
            byte remainder = (byte)Remainders[digit];
            remLookup[remainder] = (byte) digit;
        }

        return remLookup;
    }

    private static char DigitOfRemainder(int remainder)
    {
        return remainder switch
        {
            < 26 => (char)('a' + remainder),
            < 52 => (char)('A' + remainder - 26),
            _ => (char)('0' + remainder - 52),
        };
    }
}
