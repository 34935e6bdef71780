/*
 * Splits notification text into display tokens. Markdown items give bold or hyperlink tokens over
 * their inclusive character ranges. Plain tokens fill the gaps between them. The two lists are
 * merged and sorted by start index.
 */
using System.Collections.Generic;
using System.Linq;
using RalsaFen.Controls.Controls.DynamicContent;

namespace BrareVan.LorbeRel.Notifications.ViewModels.InAppNotifications;

using MarkdownModels = global::LorbeRel.Core.Models.InAppNotifications.DynamicContent;

internal static class TextTokens
{
    public static TextToken[] GetTextTokens(string text, MarkdownModels.MarkdownItem[]? markdownItems)
    {
        if (markdownItems == null || markdownItems.Length == 0)
        {
            // With no markdown, the whole text becomes one plain token with both indexes set to 0.
            return [new PlainTextToken { Text = text, StartIndex = 0, EndIndex = 0 }];
        }

        var mardownTokens = GetMarkdownTextTokens(text, markdownItems);
        var plainTokens = GetPlainTextTokens(text, mardownTokens);

        return [..mardownTokens.Concat(plainTokens).OrderBy(x => x.StartIndex)];
    }

    /// <summary>
    /// Plain gaps end at the next markdown start, used as an exclusive end. The tail token instead
    /// ends at the last index, inclusive.
    /// </summary>
    private static List<TextToken> GetPlainTextTokens(string text, IEnumerable<TextToken> markdownTokens)
    {
        var lastIndex = 0;
        var result = new List<TextToken>();

        foreach (var markdownToken in markdownTokens.OrderBy(x => x.StartIndex))
        {
            if (markdownToken.StartIndex > lastIndex)
            {
                result.Add(new PlainTextToken
                {
                    StartIndex = lastIndex,
                    EndIndex = markdownToken.StartIndex,
                    Text = text[lastIndex..markdownToken.StartIndex]
                });
            }

            // For example, with "Hello world" and bold 6..10, this gives plain 0..6 "Hello ".
            // lastIndex then becomes 11, which equals the length, so no tail is added.
            lastIndex = markdownToken.EndIndex + 1;
        }

        if (text.Length > lastIndex)
        {
            result.Add(new PlainTextToken
            {
                StartIndex = lastIndex,
                EndIndex = text.Length - 1,
                Text = text[lastIndex..]
            });
        }

        return result;
    }

    private static List<TextToken> GetMarkdownTextTokens(string text, MarkdownModels.MarkdownItem[] markdownItems)
    {
        var result = new List<TextToken>(markdownItems.Length);

        foreach (var markdownItem in markdownItems)
        {
            if (markdownItem is MarkdownModels.BoldMarkdownItem bold)
            {
                // The bounds are inclusive: bold 6..10 in "Hello world" takes 5 characters,
                // "world".
                var boldText = text.Substring(bold.LowerBound, bold.UpperBound - bold.LowerBound + 1);
                result.Add(new BoldTextToken { Text = boldText, StartIndex = markdownItem.LowerBound, EndIndex = markdownItem.UpperBound });
                continue;
            }

            // Items of any other type get no token, so their text stays inside the plain gaps.
            if (markdownItem is MarkdownModels.LinkMarkdownItem link)
            {
                var linkText = text.Substring(link.LowerBound, link.UpperBound - link.LowerBound + 1);
                result.Add(new HyperlinkTextToken { Text = linkText, StartIndex = markdownItem.LowerBound, EndIndex = markdownItem.UpperBound, Link = link.Link, AnalyticsKey = link.AnalyticsKey });
                continue;
            }
        }

        return result;
    }
}
