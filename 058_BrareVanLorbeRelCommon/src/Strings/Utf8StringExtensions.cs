using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.CompilerServices;
using System.Runtime.Intrinsics.X86;
using System.Runtime.Intrinsics;

namespace BrareVan.LorbeRel.Common.Strings;

public static class Utf8StringExtensions
{
    // Encode a string to a byte array (the implementation does not allocate a new C# string instance)
    internal static byte[] ToUtf8Bytes(this string text)
    {
        return Encoding.UTF8.GetBytes(text);
    }

    internal static bool ArrayEquals<T>(this T[] a, T[] b)
    {
        if (a.Length != b.Length)
        {
            return false;
        }
        var comparer = EqualityComparer<T>.Default;
        for (var i = 0; i < a.Length; i++)
        {
            // Uses the default comparer so the generic method also works for types that override
            // Equals.
            if (comparer.Equals(a[i], b[i]))
            {
                continue;
            }
            return false;
        }
        return true;
    }

    /// <summary>
    /// Order-sensitive polynomial hash; for bytes {1, 2}: (1237*31+1)*31+2 = 1188791. Wrap-around
    /// on overflow is intended.
    /// </summary>
    internal static int HashByteArray(this byte[] utfT8Text)
    {
        unchecked
        {
            var hash = 1237;
            foreach (var textByte in utfT8Text)
            {
                hash = (hash * 31) + textByte; // unchecked, hash will overflow
            }
            return hash;
        }
    }

    // A null-agnostic convenience extension method
    public static bool IsNullOrEmpty(this U8String? text) => text is not { Length: > 0 };
}
