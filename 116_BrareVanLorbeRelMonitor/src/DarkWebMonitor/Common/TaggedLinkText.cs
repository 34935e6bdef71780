/*
 * Splits a translation string at its first {link} and the first {/link} after it into at most
 * three segments: the text before, the link text and the text after. Each TaggedLinkTextSegment
 * carries a flag that tells LinkTextBehavior whether to render a Run or a Link.
 */
namespace BrareVan.LorbeRel.Monitor.DarkWebMonitor.Common;

internal readonly record struct TaggedLinkTextSegment(string Text, bool IsLink);

/// <summary>
/// Splits translated strings that contain a single <c>{link}...{/link}</c> tag pair into
/// literal and hyperlink segments. Only one tag pair is expected per translation.
/// </summary>
internal static class TaggedLinkText
{
    public const string OpenTag = "{link}";
    public const string CloseTag = "{/link}";

    public static IReadOnlyList<TaggedLinkTextSegment> Parse(string text)
    {
        var open = text.IndexOf(OpenTag, StringComparison.Ordinal);
        // The close tag is searched for only after the open tag, so a {/link} that appears earlier
        // is ignored.
        var close = open < 0 ? -1 : text.IndexOf(CloseTag, open + OpenTag.Length, StringComparison.Ordinal);

        if (open < 0 || close < 0)
        {
            // Without a full pair, the whole string, with any stray tags stripped, becomes one
            // plain segment.
            return [new TaggedLinkTextSegment(Strip(text), IsLink: false)];
        }

        List<TaggedLinkTextSegment> segments = new(capacity: 3);

        // Empty leading or trailing text is skipped, so "{link}Go{/link}" yields a single link
        // segment. Strip also removes any extra tags left inside a piece.
        if (open > 0)
        {
            segments.Add(new TaggedLinkTextSegment(Strip(text[..open]), IsLink: false));
        }

        segments.Add(new TaggedLinkTextSegment(
            Strip(text[(open + OpenTag.Length) .. close]),
            IsLink: true));

        var afterClose = close + CloseTag.Length;
        if (afterClose < text.Length)
        {
            segments.Add(new TaggedLinkTextSegment(Strip(text[afterClose..]), IsLink: false));
        }

        return segments;
    }

    public static string Strip(string text) =>
        text.Replace(OpenTag, string.Empty).Replace(CloseTag, string.Empty);
}
