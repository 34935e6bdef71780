/*
 * Base for text elements that hold required Markdown and plain-text forms, both appended to the
 * ToString output.
 */
using System.Text;

namespace BrareVan.BrazeWrapper.Sdk.Models.InAppMessages.Elements;

public abstract record TextElement : ContentElement
{
    protected override bool PrintMembers(StringBuilder builder)
    {
        // The comma goes in only when the base record printed members, so the output never starts
        // with a separator.
        if (base.PrintMembers(builder))
        {
            builder.Append(", ");
        }

        builder.Append($"MarkdownText = {MarkdownText}, PlainText = {PlainText}");
        return true;
    }

    public required string MarkdownText { get; init; }

    public required string PlainText { get; init; }
}
