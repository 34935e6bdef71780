/*
 * Holds case-insensitive, source-generated regexes for reading OpenVPN output and config text.
 * Four of them detect TAP adapter error messages and capture the adapter name in group 1. The rest
 * handle inline file blocks such as <ca> ... </ca>: a line starting with an open tag begins a
 * block, a line starting with a close tag ends it, and ExtractFirstMatch pulls out the tag name.
 */
namespace BrareVan.LorbeRel.Connection.OpenVpn.Entities;

using System.Text.RegularExpressions;

internal static partial class StringPatterns
{
    private const string TapAdapterName = "tap-windows";
    private const string TapWin32AdapterName = "tap-win32";
    /// <summary>
    /// Matches "tap-windows" followed by any number of digits, e.g. "tap-windows6", or the exact
    /// text "tap-win32".
    /// </summary>
    private const string TapAdaptersNamePattern = $"{TapAdapterName}[0-9]*|{TapWin32AdapterName}";
    private const string TapInUseErrorPattern = $"All\\s*({TapAdaptersNamePattern})\\s*adapters on this system are currently in use";
    private const string NoTapErrorPattern = $"There are no\\s*({TapAdaptersNamePattern})\\s*adapters on this system";
    private const string TapRequiresUpdateErrorPattern = $"This version of OpenVPN requires a\\s*({TapAdaptersNamePattern})\\s*driver that is at least version";
    private const string InvalidTapAdapterErrorPattern = $"Adapter[\\w\\W\\s]*({TapAdaptersNamePattern})\\s*expected. If you want to use this device, adjust --windows-driver";

    /// <summary>
    /// The pattern is anchored at the start, so "&lt;ca&gt;" gives "ca" but " &lt;ca&gt;" gives "".
    /// </summary>
    internal static string ExtractXmlOpenTag(string text) => XmlOpenTagRegex().ExtractFirstMatch(text);

    /// <summary>
    /// The pattern is not anchored, so "data&lt;/ca&gt;" still gives "ca".
    /// </summary>
    internal static string ExtractXmlCloseTag(string text) => XmlCloseTagRegex().ExtractFirstMatch(text);

    internal static bool IsInlineFileStart(string text) => XmlOpenTagEntry().IsMatch(text);

    internal static bool IsInlineFileEnd(string text) => XmlCloseTagEntry().IsMatch(text);

    [GeneratedRegex($"All\\s*({TapAdaptersNamePattern})\\s*adapters on this system are currently in use", RegexOptions.IgnoreCase)]
    internal static partial Regex TapInUseErrorRegex();

    [GeneratedRegex($"There are no\\s*({TapAdaptersNamePattern})\\s*adapters on this system", RegexOptions.IgnoreCase)]
    internal static partial Regex NoTapErrorRegex();

    [GeneratedRegex($"This version of OpenVPN requires a\\s*({TapAdaptersNamePattern})\\s*driver that is at least version", RegexOptions.IgnoreCase)]
    internal static partial Regex TapRequiresUpdateErrorRegex();

    /// <summary>
    /// [\w\W\s]* matches any characters, including line breaks, between "Adapter" and the adapter
    /// name.
    /// </summary>
    [GeneratedRegex($"Adapter[\\w\\W\\s]*({TapAdaptersNamePattern})\\s*expected. If you want to use this device, adjust --windows-driver", RegexOptions.IgnoreCase)]
    internal static partial Regex InvalidAdapterErrorRegex();

    [GeneratedRegex("^<([\\w-]+)>", RegexOptions.IgnoreCase)]
    private static partial Regex XmlOpenTagRegex();

    [GeneratedRegex("</([\\w-]+)>", RegexOptions.IgnoreCase)]
    private static partial Regex XmlCloseTagRegex();

    [GeneratedRegex("^<[\\w-]+>", RegexOptions.IgnoreCase)]
    private static partial Regex XmlOpenTagEntry();

    [GeneratedRegex("^</[\\w-]+>", RegexOptions.IgnoreCase)]
    private static partial Regex XmlCloseTagEntry();

    /// <summary>
    /// Returns capture group 1 of the first match, or an empty string when nothing matches.
    /// </summary>
    private static string ExtractFirstMatch(this Regex regex, string text)
    {
        Match match = regex.Match(text);
        return match.Success ? match.Groups[1].Value : "";
    }
}
