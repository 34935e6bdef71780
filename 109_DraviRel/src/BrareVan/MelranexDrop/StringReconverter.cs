using System.Linq;
using System.Text;

namespace BrareVan.MelranexDrop
{
    /// <summary>
    /// String utilities
    /// </summary>
    internal static class StringReconverter
    {
        /// <summary>
        /// Convert a UTF-16 string to a string of UTF-8 chars
        /// </summary>
        /// <param name="value">UTF-16 string</param>
        /// <returns>Equivalent string of UTF-8 chars</returns>
        internal static string ToUtf8(this string value)
        {
            // Encoding.Default is the system ANSI code page on .NET Framework, so each UTF-8 byte
            // is reread as an ANSI char, and ToUtf16 reverses this. For example, "é" becomes two
            // UTF-8 bytes and so two chars. A null value throws from GetBytes.
            return Encoding.Default.GetString(Encoding.UTF8.GetBytes(value));
        }

        /// <summary>
        /// Convert a string of UTF-8 chars to UTF-16
        /// </summary>
        /// <param name="value">UTF-8 string</param>
        /// <returns>Equivalent UTF-16 string</returns>
        internal static string ToUtf16(this string value)
        {
            // Null yields an empty string, unlike ToUtf8, which throws on null.
            return value != null ? Encoding.UTF8.GetString(Encoding.Default.GetBytes(value)) : "";
        }

        /// <summary>
        /// Convert path to use only forward slashes
        /// </summary>
        /// <param name="path">Path to convert</param>
        /// <returns>Converted path</returns>
        internal static string PathToSlashes(this string path)
        {
            // A null path throws here; the same applies to SlashesToPath.
            return path.Replace('\\', '/');
        }

        /// <summary>
        /// Convert path to use backslashes
        /// </summary>
        /// <param name="path">Path to convert</param>
        /// <returns>Converted path</returns>
        internal static string SlashesToPath(this string path)
        {
            return path
                .Replace('/', '\\');
        }

        /// <summary>
        /// Replaces multiple chars from string with one of choice.
        /// One(1) allocation due to array copy on setter from string path in this case.
        /// </summary>
        /// <param name="path">The path to be chars replaced</param>
        /// <param name="lookup">Chars to be replaced</param>
        /// <param name="replacement">Char to replace with</param>
        /// <returns>Sanitized path</returns>
        internal static string ReplaceAll(this string path, char[] lookup, char replacement)
        {
            var sanitized = new StringBuilder();

            foreach (var chr in path)
            {
                // lookup.Contains is a linear scan, so the cost is path length times lookup
                // length.
                sanitized.Append(lookup.Contains(chr) ? replacement : chr);
            }

            return sanitized.ToString();
        }

        /// <summary>
        /// Replace the first occurrence.
        /// </summary>
        /// <param name="text">Source data.</param>
        /// <param name="search">Search for purpose.</param>
        /// <param name="replace">Put into place of.</param>
        /// <returns>Replaced text or if search not found, source.</returns>
        internal static string ReplaceFirst(this string text, string search, string replace)
        {
            // IndexOf(string) compares with the current culture, not ordinally. An empty search
            // matches at 0, so replace is put in front of the text.
            var match = text.IndexOf(search);
            if (match < 0)
            {
                return text;
            }

            // For example, ReplaceFirst("a/b/c", "/", "-") gives "a-b/c".
            return text.Substring(0, match) + replace + text.Substring(match + search.Length);
        }

        /// <summary>
        /// Replace the last occurrence.
        /// </summary>
        /// <param name="text">Source data.</param>
        /// <param name="search">Search for purpose.</param>
        /// <param name="replace">Put into place of.</param>
        /// <returns>Replaced text or if search not found, source.</returns>
        internal static string ReplaceLast(this string text, string search, string replace)
        {
            var match = text.LastIndexOf(search);
            if (match < 0)
            {
                return text;
            }

            // For example, ReplaceLast("a/b/c", "/", "-") gives "a/b-c".
            return text.Substring(0, match) + replace + text.Substring(match + search.Length);
        }
    }
}
