/*
 * Walks the elements in order and builds FlowDocument blocks. Headers and text each become one
 * trimmed Paragraph with their style when one is given. A list item joins the previous block if
 * that block is a List with the same style; otherwise it starts a new List. Element types not
 * matched by the switch are skipped.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;

namespace RalsaFen.Controls.Controls.Markdown;

/// <summary>
/// Converts a list of <see cref="MarkdownElement"/> to the list of <see cref="FlowDocument"/> blocks that can be later
/// used to fill the <see cref="FlowDocument"/> content.
/// </summary>
public class MarkdownToFlowDocumentBlocksConverter
{
    public IList<Block> Convert(
        IList<MarkdownElement> elements,
        Style? headerStyle = null,
        Style? listStyle = null,
        Style? secondaryListStyle = null,
        Style? textStyle = null)
    {
        var currentBlocks = new List<Block>();

        foreach (var mdElement in elements)
        {
            switch (mdElement)
            {
                case HeaderMarkdownElement header:
                    currentBlocks.Add(CreateHeaderParagraph(header.Text, headerStyle));
                    break;
                case UnorderedListMarkdownElement item:
                    CreateOrPopulateList(listStyle, currentBlocks, item);
                    break;
                case UnorderedListSecondaryMarkdownElement item:
                    CreateOrPopulateList(secondaryListStyle, currentBlocks, item);
                    break;
                case TextMarkdownElement text:
                    currentBlocks.Add(CreateTextParagraph(text.Text, textStyle));
                    break;
            }
        }

        return currentBlocks;
    }

    private static void CreateOrPopulateList(
        Style? listStyle,
        List<Block> currentBlocks,
        MarkdownElement unorderedListElement)
    {
        var listItem = CreateListItemParagraph(unorderedListElement.Text);
        // Styles are compared with ==. For example, "* a", "* b", "- c", "* d" produce List(a, b),
        // List(c) and List(d). If both list styles are the same object or both null, all four land
        // in one list.
        if (currentBlocks.LastOrDefault() is List lastList && lastList.Style == listStyle)
        {
            lastList.ListItems.Add(listItem);
        }
        else
        {
            var newList = CreateList(listStyle);
            newList.ListItems.Add(listItem);
            currentBlocks.Add(newList);
        }
    }

    private static Paragraph CreateHeaderParagraph(string text, Style? headerStyle)
    {
        var paragraph = CreateParagraph(text);
        // A null style leaves the paragraph with its default style rather than clearing it.
        if (headerStyle is not null)
        {
            paragraph.Style = headerStyle;
        }
        return paragraph;
    }

    private static Paragraph CreateTextParagraph(string text, Style? textStyle)
    {
        var paragraph = CreateParagraph(text);
        if (textStyle is not null)
        {
            paragraph.Style = textStyle;
        }
        return paragraph;
    }

    private static ListItem CreateListItemParagraph(string text)
    {
        return new ListItem(CreateParagraph(text));
    }

    private static List CreateList(Style? listStyle)
    {
        var list = new List();
        if (listStyle is not null)
        {
            list.Style = listStyle;
        }

        return list;
    }

    private static Paragraph CreateParagraph(string text)
    {
        // Trimming removes the spaces left after a stripped mark and any trailing whitespace.
        return new Paragraph(new Run(text.Trim()));
    }
}
