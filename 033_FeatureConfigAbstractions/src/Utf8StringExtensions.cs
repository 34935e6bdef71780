/*
 * UTF-8 encoding, array comparison and hashing helpers behind U8String, plus a null-or-empty
 * check.
 */
using System.Collections.Generic;
using System.Text;

namespace FeatureConfig.Abstractions;

public static class Utf8StringExtensions
{
    internal static byte[] ToUtf8Bytes(this string text) =>
        Encoding.UTF8.GetBytes(text);

    internal static bool ArrayEquals<T>(this T[] a, T[] b)
    {
        // A length mismatch returns false at once; otherwise elements compare pairwise, stopping
        // at the first difference.
        if (a.Length != b.Length)
            return false;

        var comparer = EqualityComparer<T>.Default;
        for (var i = 0; i < a.Length; ++i)
        {
            if (!comparer.Equals(a[i], b[i]))
                return false;
        }

        return true;
    }

    internal static int HashByteArray(this byte[] utfT8Text)
    {
        var hash = 1237;
        foreach (var b in utfT8Text)
        {
            // Seeded at 1237, so the bytes {65} give 1237*31+65 = 38412.
            hash = (hash * 31) + b;
        }

        return hash;
    }


    public static bool IsNullOrEmpty(this U8String? text) =>
        !text.HasValue || text.Value.Length == 0;
}
