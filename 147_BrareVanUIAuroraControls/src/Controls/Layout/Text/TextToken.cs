/*
 * Turns a small Markdown subset into a flat token list: backslash escapes of * and _, **bold**,
 * _italic_ and [title](link) links, with &lt; and &gt; decoded in displayed text. FromMd scans
 * with one combined regex. It buffers the text between matches and flushes it as a plain token
 * before each formatted token and at the end. Escapes add their literal character to the buffer
 * without splitting it.
 */
using System.Text;
using System.Text.RegularExpressions;

namespace BrareVan.UI.Aurora.Controls.Controls.Layout.Text;

public class TextToken
{
    private static readonly char[] ClassSpecialSymbols = ['[', ']', '^', '-', '\\'];
    private static readonly char[] EscapedSymbols = ['*', '_'];
    private static readonly char[] LinkEscapedSymbols = ['[', ']'];
    /// <summary>
    /// Static fields initialize in declaration order, so ClassSpecialSymbols must stay above these
    /// calls and each pattern must follow the patterns it embeds.
    /// </summary>
    private static readonly string EscapedSymbolClassBody = ToCharacterClassBody(EscapedSymbols);
    private static readonly string LinkEscapedSymbolClassBody = ToCharacterClassBody(LinkEscapedSymbols);
    private static readonly string EscapeRegex = $@"\\[{EscapedSymbolClassBody}]";
    /// <summary>
    /// Content is escapes or non-star characters, so **a\*b** matches with content a\*b, which
    /// Unescape turns into a*b.
    /// </summary>
    private static readonly string BoldRegex = $@"\*\*((?>(?:{EscapeRegex}|[^*])+))\*\*";
    private static readonly string ItalicRegex = $@"_((?>(?:{EscapeRegex}|[^_])+))_";
    private static readonly string LinkEscapeRegex = $@"\\[{LinkEscapedSymbolClassBody}]";
    private static readonly string LinkTitleRegex = $@"\[((?>(?:{LinkEscapeRegex}|[^{LinkEscapedSymbolClassBody}])*))\]";
    /// <summary>
    /// Parentheses nest only one level in the target: [docs](a(b)c) yields a(b)c. Group 1 is the
    /// title and group 2 the target.
    /// </summary>
    private static readonly string LinkRegex = $@"{LinkTitleRegex}\(([^()]*(\([^()]*\))*[^()]*)\)";
    private static readonly string MdRegex = $"{EscapeRegex}|{BoldRegex}|{ItalicRegex}|{LinkRegex}";
    private const char EscapeChar = '\\';
    private const string RegexOrOperator = "|";

    private static readonly Dictionary<string, string> HtmlEntities = new()
    {
        ["&lt;"] = "<",
        ["&gt;"] = ">",
    };

    private static readonly string HtmlEntityRegex = string.Join(
        RegexOrOperator,
        HtmlEntities.Keys.Select(Regex.Escape));

    public required string Text { get; init; }

    public static IEnumerable<TextToken> FromMd(string input)
    {
        var result = new List<TextToken>();
        var plainText = new StringBuilder();
        var lastEnd = 0;

        foreach (var match in Regex.EnumerateMatches(input.AsSpan(), MdRegex))
        {
            var matchText = input.Substring(match.Index, match.Length);

            plainText.Append(input, lastEnd, match.Index - lastEnd);
            lastEnd = match.Index + match.Length;

            // Only EscapeRegex produces a two-character match; bold, italic and link matches are
            // longer.
            if (matchText.Length == 2 && matchText[0] == EscapeChar)
            {
                plainText.Append(matchText[1]);
            }
            else if (Regex.IsMatch(matchText, $@"\A{LinkRegex}\z"))
            {
                FlushPlainText(result, plainText);
                result.Add(ParseLink(matchText));
            }
            else if (Regex.IsMatch(matchText, BoldRegex))
            {
                FlushPlainText(result, plainText);
                result.Add(ParseBold(matchText));
            }
            else if (Regex.IsMatch(matchText, ItalicRegex))
            {
                FlushPlainText(result, plainText);
                result.Add(ParseItalic(matchText));
            }
        }

        plainText.Append(input, lastEnd, input.Length - lastEnd);
        FlushPlainText(result, plainText);

        return result;
    }

    private static void FlushPlainText(List<TextToken> output, StringBuilder plainText)
    {
        if (plainText.Length == 0)
        {
            return;
        }

        output.Add(new TextToken { Text = DecodeHtmlEntities(plainText.ToString()) });
        plainText.Clear();
    }

    private static LinkToken ParseLink(string input)
    {
        // The title unescapes only \[ and \], and the target is kept as written, with no
        // unescaping or entity decoding.
        var title = DecodeHtmlEntities(UnescapeLinkTitle(Regex.Match(input, LinkTitleRegex).Groups[1].Value));
        var link = Regex.Match(input, LinkRegex).Groups[2].Value;

        return new LinkToken { Text = title, Link = link, AnalyticsKey = string.Empty };
    }

    private static BoldToken ParseBold(string input)
    {
        var text = DecodeHtmlEntities(Unescape(Regex.Match(input, BoldRegex).Groups[1].Value));

        return new BoldToken { Text = text };
    }

    private static ItalicToken ParseItalic(string input)
    {
        var text = DecodeHtmlEntities(Unescape(Regex.Match(input, ItalicRegex).Groups[1].Value));

        return new ItalicToken { Text = text };
    }

    private static string ToCharacterClassBody(char[] symbols)
    {
        var result = new StringBuilder();

        foreach (var symbol in symbols)
        {
            // Class-special characters get a backslash, so [ and ] become \[ and \], while * and _
            // are copied unchanged.
            if (Array.IndexOf(ClassSpecialSymbols, symbol) >= 0)
            {
                result.Append('\\');
            }

            result.Append(symbol);
        }

        return result.ToString();
    }

    private static string Unescape(string input) => Regex.Replace(
        input,
        EscapeRegex,
        match => match.Value[1].ToString());

    private static string UnescapeLinkTitle(string input) => Regex.Replace(
        input,
        LinkEscapeRegex,
        match => match.Value[1].ToString());

    /// <summary>
    /// Only &amp;lt; and &amp;gt; are decoded; other entities such as &amp;amp; stay as written.
    /// </summary>
    private static string DecodeHtmlEntities(string input) => Regex.Replace(
        input,
        HtmlEntityRegex,
        match => HtmlEntities[match.Value]);
}
