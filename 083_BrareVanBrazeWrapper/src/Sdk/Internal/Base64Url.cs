/*
 * Converts bytes to and from URL-safe Base64, which uses '-' and '_' in place of '+' and '/' and
 * drops the '=' padding.
 */
using System;

namespace BrareVan.BrazeWrapper.Sdk.Internal;

internal static class Base64Url
{
    public static string Encode(byte[] bytes) =>
        Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');

    public static byte[] Decode(string value)
    {
        var padded = value.Replace('-', '+').Replace('_', '/');
        // Restores the padding that Encode trimmed, so a 6-character value gets "==". A length of
        // 1 modulo 4 passes through unchanged and is rejected by Convert.FromBase64String.
        padded = (padded.Length % 4) switch
        {
            2 => padded + "==",
            3 => padded + "=",
            _ => padded,
        };

        return Convert.FromBase64String(padded);
    }
}
