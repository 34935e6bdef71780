/*
 * Turns a byte array into a lowercase hexadecimal string, two characters per byte.
 */
namespace BrareVan.LorbeRel.ThreatProtection.UI.Extensions;

using System;
using System.Buffers;
using System.Runtime.CompilerServices;

internal static class StringToHexConverter
{
    /// <summary>
    /// Convert.ToHexString returns uppercase digits, which ToLowerInvariant lowers: bytes {0xAB,
    /// 0x01} give "ab01", and an empty array gives "".
    /// </summary>
    public static string ByteArrayToHexViaLookup32(byte[] bytes)
    {
        return Convert.ToHexString(bytes).ToLowerInvariant();
    }
}
