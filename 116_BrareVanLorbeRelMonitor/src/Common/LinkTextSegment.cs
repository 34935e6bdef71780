/*
 * Splits a string around its first {link} and the next {/link} after it into at most three
 * segments: text before, link text and text after. Tags are matched ordinally, and every segment
 * is stripped of any remaining tags.
 */
using System.Collections.Generic;

namespace BrareVan.LorbeRel.Monitor.Common;

internal readonly record struct TaggedLinkTextSegment(string Text, bool IsLink);

internal static class TaggedLinkText
{
    public const string OpenTag = "{link}";
    public const string CloseTag = "{/link}";

    public static IReadOnlyList<TaggedLinkTextSegment> Parse(string text)
    {
        var openIndex = text.IndexOf(OpenTag, System.StringComparison.Ordinal);
        // The close search starts after the open tag, so a {/link} that comes before {link} is not
        // matched.
        var closeIndex = openIndex < 0
            ? -1
            : text.IndexOf(CloseTag, openIndex + OpenTag.Length, System.StringComparison.Ordinal);

        // Without a complete pair, the whole string is one plain segment, e.g. "a{/link}b" gives
        // "ab".
        if (openIndex < 0 || closeIndex < 0)
        {
            return new[] { new TaggedLinkTextSegment(Strip(text), false) };
        }

        var segments = new List<TaggedLinkTextSegment>(3);

        if (openIndex > 0)
        {
            segments.Add(new TaggedLinkTextSegment(Strip(text[..openIndex]), false));
        }

        // For "Go {link}here{/link} now", openIndex is 3, so the start is 9 and closeIndex is 13,
        // which gives "here". The tail starts at 20, giving " now". The link segment is always
        // added, even when it is empty.
        segments.Add(new TaggedLinkTextSegment(
            Strip(text.Substring(openIndex + OpenTag.Length, closeIndex - (openIndex + OpenTag.Length))),
            true));

        var tail = closeIndex + CloseTag.Length;
        if (tail < text.Length)
        {
            segments.Add(new TaggedLinkTextSegment(Strip(text[tail..]), false));
        }

        return segments;
    }

    public static string Strip(string text)
    {
        return text.Replace(OpenTag, string.Empty).Replace(CloseTag, string.Empty);
    }
}
