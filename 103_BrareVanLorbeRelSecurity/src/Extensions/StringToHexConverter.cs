/*
 * Formats a byte array as lowercase hexadecimal text, two characters per byte.
 */
using System;

namespace BrareVan.LorbeRel.Security.Extensions
{
    internal static class StringToHexConverter
    {
        public static string ByteArrayToHexViaLookup32(byte[] bytes)
        {
            // For example, bytes 0x0A and 0xFF become "0aff".
            return Convert.ToHexString(bytes).ToLowerInvariant();
        }
    }
}
