/*
 * Maps one line of OpenVPN output to a LogLevel by trying tests in a fixed order: first trace
 * markers, then a leading tag, then option errors, then warnings and authentication failures. Null
 * and anything else unmatched is Information.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Text.RegularExpressions;

namespace BrareVan.LorbeRel.Connection.Providers.OpenVpn.Services;

public static partial class OpenVpnLogLevelParser
{
    [GeneratedRegex("^<([\\w-]+)>", RegexOptions.IgnoreCase)]
    private static partial Regex OpeningTagRegex();

    [GeneratedRegex("^</[\\w-]+>", RegexOptions.IgnoreCase)]
    private static partial Regex EndTagRegex();

    [GeneratedRegex("</([\\w-]+)>", RegexOptions.IgnoreCase)]
    private static partial Regex ClosingTagRegex();

    [GeneratedRegex("^<[\\w-]+>", RegexOptions.IgnoreCase)]
    private static partial Regex StartTagRegex();

    /// <summary>
    /// The first matching arm wins. For example, a line starting with a tag such as &lt;ca&gt; that
    /// also contains WARNING is rated Debug, not Warning.
    /// </summary>
    public static LogLevel Parse(string? value)
    {
        return value?.Trim() switch
        {
            not null when IsTrace(value) => LogLevel.Trace,
            not null when IsDebug(value) => LogLevel.Debug,
            not null when value.Contains("Options error", StringComparison.InvariantCulture) => LogLevel.Error,
            not null when value.Contains("WARNING", StringComparison.InvariantCultureIgnoreCase) => LogLevel.Warning,
            not null when value.Contains("AUTH-FAILURE", StringComparison.InvariantCultureIgnoreCase) => LogLevel.Warning,
            _ => LogLevel.Information,
        };
    }

    /// <summary>
    /// Trace covers VERIFY OK and VERIFY EKU OK lines and tag lines. The end-tag test only matches
    /// at the line start, but the closing-tag test matches &lt;/name&gt; anywhere in the line.
    /// </summary>
    private static bool IsTrace(string value)
    {
        return value.Contains("VERIFY OK") || 
            value.Contains("VERIFY EKU OK") ||
            EndTagRegex().IsMatch(value) ||
            ClosingTagRegex().IsMatch(value) ||
            EndTagRegex().IsMatch(value);
    }

    private static bool IsDebug(string value)
    {
        return OpeningTagRegex().IsMatch(value);
    }
}
