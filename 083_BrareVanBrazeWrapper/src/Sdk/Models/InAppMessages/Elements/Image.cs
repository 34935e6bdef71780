/*
 * A clickable image element with a required source URI and optional accessibility text, both of
 * which appear in ToString.
 */
using System;
using System.Text;

namespace BrareVan.BrazeWrapper.Sdk.Models.InAppMessages.Elements;

public record Image : ClickableElement
{
    protected override bool PrintMembers(StringBuilder builder)
    {
        if (base.PrintMembers(builder))
        {
            builder.Append(", ");
        }

        // A null AccessibilityText prints as nothing after its equals sign.
        builder.Append($"Source = {Source}, AccessibilityText = {AccessibilityText}");
        return true;
    }

    public override ElementType Type => ElementType.Image;

    public required Uri Source { get; init; }
    public string? AccessibilityText { get; init; }
}
