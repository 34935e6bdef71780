/*
 * Parses name=value pairs from a URI's path and query into a read-only map from each name to all
 * of its values, in the order they appear.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Extensions;

internal static partial class UriExtensions
{
    /// <summary>
    /// A name starts with a word character and may contain dots; a value is one or more characters
    /// other than ? and &amp;, so "a=" yields nothing and values stay undecoded.
    /// </summary>
    [GeneratedRegex(@"[?&](\w[\w.]*)=([^?&]+)")]
    private static partial Regex UrlParseRegex();

    public static IReadOnlyDictionary<string, string[]> ParseQueryString(this Uri uri)
    {
        var match = UrlParseRegex().Match(uri.PathAndQuery);

        if (!match.Success)
        {
            return _empty;
        }

        var dict = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);

        for (; match.Success; match = match.NextMatch())
        {
            var key = match.Groups[1].Value;
            var value = match.Groups[2].Value;

            if (!dict.TryGetValue(key, out var values))
            {
                values = new List<string>();
                dict[key] = values;
            }

            values.Add(value);
        }

        // Names merge ignoring case above, but ToDictionary gets no comparer, so lookups on the
        // result are case-sensitive; for "?a=1&A=2" the key is "a" with values ["1","2"].
        return new ReadOnlyDictionary<string, string[]>(dict.ToDictionary(pair => pair.Key, pair => pair.Value.ToArray()));
    }

    private static readonly IReadOnlyDictionary<string, string[]> _empty =
        new ReadOnlyDictionary<string, string[]>(new Dictionary<string, string[]>());
}
