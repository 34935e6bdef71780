using System;

namespace BrareVan.LorbeRel.Common.Extensions;

public static class ByteArrayExtensions
{
    /// <summary>
    /// Converts byte array into hex formatted string
    /// </summary>
    /// <param name="bytes">Bytes to be converted</param>
    /// <returns>Hex formatted string</returns>
    public static string ToHex(this byte[] bytes) => Convert.ToHexString(bytes).ToLowerInvariant();
}
