/*
 * Splits markdown text into lines and maps each non-blank line to one element by its leading mark.
 * A line starting with "# " becomes a header, "* " a primary list item and "- " a secondary list
 * item; anything else becomes plain text. Marks count only at the very start of a line after tabs
 * are removed, so "## x" or "  * x" stays text with its characters kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RalsaFen.Controls.Controls.Markdown;

/// <summary>
/// Converts markdown text to intermediate, MarkDownElements.
/// Operates on text lines,
/// </summary>
public class MarkdownParser
{
    private const string H1Mark = "# ";
    private const string UnorderedListItemMark = "* ";
    private const string UnorderedListSecondaryItemMark = "- ";

    /// <summary>
    /// Expects a non-null string. The document control passes "" in place of null.
    /// </summary>
    public IList<MarkdownElement> Parse(string markdown)
    {
        var result = new List<MarkdownElement>();
        foreach (var line in SplitToLines(markdown))
        {
            // The checks run in order and the first match wins, so "# * a" becomes a header with
            // the text "* a".
            if (TryParseheader(line, out var header) && header is not null)
            {
                result.Add(header);
            }
            else if (TryParseListItem(line, out var listItem) && listItem is not null)
            {
                result.Add(listItem);
            }
            else if (TryParseSecondaryListItem(line, out var secondaryListItem) && secondaryListItem is not null)
            {
                result.Add(secondaryListItem);
            }
            else
            {
                result.Add(new TextMarkdownElement(line));
            }
        }

        return result;
    }

    private static bool TryParseheader(string line, out HeaderMarkdownElement? header)
    {
        if (line.StartsWith(H1Mark))
        {
            // Only the mark is cut off. Any further leading spaces stay in Text and are trimmed
            // later by the converter.
            header = new HeaderMarkdownElement(line[H1Mark.Length..]);
            return true;
        }

        header = null;
        return false;
    }

    private static bool TryParseListItem(string line, out UnorderedListMarkdownElement? listItem)
    {
        if (line.StartsWith(UnorderedListItemMark))
        {
            listItem = new UnorderedListMarkdownElement(line[UnorderedListItemMark.Length..]);
            return true;
        }

        listItem = null;
        return false;
    }

    private static bool TryParseSecondaryListItem(string line, out UnorderedListSecondaryMarkdownElement? listItem)
    {
        if (line.StartsWith(UnorderedListSecondaryItemMark))
        {
            listItem = new UnorderedListSecondaryMarkdownElement(line[UnorderedListSecondaryItemMark.Length..]);
            return true;
        }

        listItem = null;
        return false;
    }

    /// <summary>
    /// Every tab is removed, not just leading ones, and carriage returns are dropped so CRLF text
    /// splits cleanly. Whitespace-only lines are discarded, so "a\r\n\r\nb" gives ["a", "b"].
    /// </summary>
    private static string[] SplitToLines(string text)
    {
        return text.Replace("\t", "")
            .Replace("\r", "")
            .Split(new[] { "\n" }, StringSplitOptions.None)
            .Where(l => !string.IsNullOrWhiteSpace(l)).ToArray();
    }
}
