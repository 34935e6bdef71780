/*
 * Holds source-generated regexes for pulling a brace-balanced props object out of script text,
 * checking a #-prefixed id, and collapsing ASCII whitespace runs.
 */
using System.Text.RegularExpressions;

namespace BrareVan.BrazeWrapper.Core.Parsers.ContentCards;

//https://regex101.com/
internal static partial class RegexPatterns
{
    /// <summary>
    /// Balancing groups push on each { and pop on each }, and the conditional fails while any
    /// remain, so "const props = {a:{b:1}}" captures "{a:{b:1}}" in full.
    /// </summary>
    [GeneratedRegex(@"(?:var|let|const)\s+props\s*=\s*(?<json>\{(?:[^{}]|(?<depth>\{)|(?<-depth>\}))*?(?(depth)(?!))\})")]
    public static partial Regex ArticlePropertiesJSON();

    [GeneratedRegex("^#[\\w-]+$", RegexOptions.Compiled | RegexOptions.CultureInvariant)]
    public static partial Regex IsValidHtmlId();

    [GeneratedRegex("[ \t\n\r\f]+", RegexOptions.Compiled | RegexOptions.CultureInvariant)]
    public static partial Regex NormalizeWhitespaceAsciiOnly();
}
