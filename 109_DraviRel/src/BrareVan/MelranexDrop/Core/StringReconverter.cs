using System;
using System.Linq;
using System.Text;

namespace BrareVan.MelranexDrop.Core;

internal static class StringReconverter
{
    /// <summary>
    /// Converts the current <see cref="Encoding.Default"/> string to UTF-8 string.
    /// </summary>
    /// <param name="value">A string encoded in system default encoding.</param>
    /// <returns>A string encoded in UTF-8.</returns>
    internal static string ToUtf8(this string value)
    {
        // Encoding.Default is UTF-8 on .NET Core and later, so this round trip usually returns an
        // equal string.
        var sourceBytes = Encoding.Default.GetBytes(value);
        var utf8Bytes = Encoding.Convert(Encoding.Default, Encoding.UTF8, sourceBytes);
        return Encoding.UTF8.GetString(utf8Bytes);
    }

    /// <summary>
    /// Converts the current UTF-8 string to <see cref="Encoding.Default"/> string.
    /// </summary>
    /// <param name="value">A string encoded in UTF-8.</param>
    /// <returns>A string encoded in system default encoding.</returns>
    internal static string ToUtf16(this string? value)
    {
        if (value == null)
        {
            return "";
        }

        // Reinterprets the default-encoded bytes as UTF-8; bytes that are not valid UTF-8 become
        // replacement characters.
        var sourceBytes = Encoding.Default.GetBytes(value);
        return Encoding.UTF8.GetString(sourceBytes);
    }

    internal static string PathToSlashes(this string path) => path.Replace('\\', '/');

    internal static string SlashesToPath(this string path) => path.Replace('/', '\\');

    internal static string ReplaceAll(this string path, char[] lookup, char replacement)
    {
        // Each character is checked linearly against lookup, cost is length times lookup size.
        var result = new StringBuilder();

        foreach (var c in path)
        {
            result.Append(lookup.Contains(c) ? replacement : c);
        }

        return result.ToString();
    }

    internal static string RemoveLongPathPrefix(this string path)
        => path.StartsWith("//?/")
            ? path.Remove(0, 4)
            : path;
}
