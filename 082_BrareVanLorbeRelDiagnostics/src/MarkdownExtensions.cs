/*
 * Helpers that turn diagnostic values into Markdown text: key/value lines, two-column tables,
 * headed sections, lists, fenced code blocks and heading anchors. Blank values are shown as "N/A".
 * JSON text is re-indented before fencing when it parses. Table cells are escaped so that pipes,
 * line breaks and emphasis marks cannot break the table. Each helper returns a string, so the
 * results can be nested, for example a table wrapped by ToMarkdownSection.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace BrareVan.LorbeRel.Diagnostics
{
    internal static class MarkdownExtensions
    {
        internal const string NotAvailable = "N/A";
        internal const string NoneAvailable = "None";

        private static readonly JsonSerializerOptions _indentedJson = new() { WriteIndented = true };

        /// <summary>
        /// Null or whitespace-only ToString output becomes "N/A"; for example
        /// "".ToKeyValueLine("Host") gives "Host: N/A".
        /// </summary>
        public static string ToKeyValueLine(this object value, string key, string separator = ": ")
        {
            var plainValue = value?.ToString() ?? string.Empty;
            return $"{key}{separator}{(string.IsNullOrWhiteSpace(plainValue) ? NotAvailable : plainValue)}";
        }

        /// <summary>
        /// The header and separator rows are always written, so empty input still yields a valid
        /// table with no data rows.
        /// </summary>
        public static string ToMarkdownTable(this IEnumerable<(string Key, object? Value)> entries)
        {
            var builder = new StringBuilder();
            builder.AppendLine("| Key | Value |");
            builder.AppendLine("| --- | --- |");

            foreach (var entry in entries)
            {
                var key = string.IsNullOrWhiteSpace(entry.Key) 
                    ? NotAvailable 
                    : entry.Key.EscapeTableCell();

                var valueString = (entry.Value?.ToString() ?? string.Empty);
                var value = string.IsNullOrWhiteSpace(valueString) 
                    ? NotAvailable 
                    : valueString.EscapeTableCell();

                builder.AppendLine($"| {key} | {value} |");
            }

            return builder.ToString();
        }

        public static string ToMarkdownJsonBlock(this string json)
        {
            string formattedJson;
            try
            {
                // The JSON literal "null" parses to a null node, in which case the original text
                // is kept.
                formattedJson = JsonNode.Parse(json)?.ToJsonString(_indentedJson) ?? json;
            }
            catch (JsonException)
            {
                // just to be safe that the primary data is not lost
                formattedJson = json;
            }

            return formattedJson.ToMarkdownCodeBlock("json") + Environment.NewLine;
        }

        public static string ToMarkdownSection(this string body, string title) => $"### {title}{Environment.NewLine}{Environment.NewLine}{body}";

        public static string ToMarkdownBulletList(this IEnumerable<string> items) => string.Join(Environment.NewLine, items.Select(item => "- " + item));

        /// <summary>
        /// The text is trimmed, so leading or trailing blank lines do not appear inside the fence.
        /// </summary>
        public static string ToMarkdownCodeBlock(this string text, string language = "") => $"```{language}{Environment.NewLine}{text.Trim()}{Environment.NewLine}```";

        public static string ToMarkdownItalic(this string text) => $"_{text}_";

        public static StringBuilder AppendParagraph(this StringBuilder builder, string text)
            => builder.AppendLine(text).AppendLine();

        /// <summary>
        /// Keeps letters and digits in lowercase, turns spaces and hyphens into hyphens, and drops
        /// everything else. For example "Main Adapter (IPv4)" becomes "main-adapter-ipv4".
        /// </summary>
        public static string ToMarkdownAnchor(this string title)
        {
            var builder = new StringBuilder();
            foreach (var character in title.ToLowerInvariant())
            {
                if (char.IsLetterOrDigit(character))
                {
                    builder.Append(character);
                }
                else if (character is ' ' or '-')
                {
                    builder.Append('-');
                }
            }

            return builder.ToString();
        }

        /// <summary>
        /// Check if string is JSON object or array.
        /// </summary>
        /// <param name="value">String to be checked.</param>
        /// <returns> <b>true<b/> if string is JSON object or array; otherwise <b>false</b>. </returns>
        internal static bool IsJsonObjectOrArray(this string value)
        {
            var trimmed = value?.TrimStart();
            // A cheap check on the first non-whitespace character rejects null and anything that
            // cannot start an object or array before a full parse is attempted.
            if (trimmed is not { Length: >= 1 } || trimmed[0] is not ('[' or '{'))
            {
                return false;
            }

            try
            {
                // A full parse confirms that the whole string is valid JSON. Empty "{}" or "[]"
                // still returns false, because the node check requires at least one element.
                return JsonNode.Parse(value!).IsJsonObjectOrArray();
            }
            catch (JsonException)
            {
                return false;
            }
        }

        /// <summary>
        /// Check if node is JSON object or array.
        /// </summary>
        /// <param name="node">JsonNode node to be checked.</param>
        /// <returns> <b>true<b/> if node is JSON object or array; otherwise <b>false</b>. </returns>
        internal static bool IsJsonObjectOrArray(this JsonNode? node)
            => node is JsonObject { Count: > 0 } or JsonArray { Count: > 0 };

        /// <summary>
        /// Backslashes are escaped first, so the backslashes added later for |, * and _ are not
        /// doubled. CRLF is folded to LF before LF becomes &lt;br&gt;, so a Windows line break
        /// yields a single &lt;br&gt; with no stray carriage return.
        /// </summary>
        private static string EscapeTableCell(this string text)
            => text.Trim()
                .Replace(@"\", @"\\")
                .Replace("\r\n", "\n")
                .Replace("\n", "<br>")
                .Replace("|", @"\|")
                .Replace("*", @"\*")
                .Replace("_", @"\_");
    }
}
