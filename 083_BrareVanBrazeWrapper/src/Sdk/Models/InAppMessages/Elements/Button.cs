/*
 * A button element carrying a text label, which its ToString output appends after the inherited
 * members.
 */
using System.Text;

namespace BrareVan.BrazeWrapper.Sdk.Models.InAppMessages.Elements;

public record Button : ClickableElement
{
    protected override bool PrintMembers(StringBuilder builder)
    {
        // The comma goes in only when the base wrote members.
        if (base.PrintMembers(builder))
        {
            builder.Append(", ");
        }

        builder.Append($"Label = {Label}");

        return true;
    }

    public override ElementType Type => ElementType.Button;

    public required string Label { get; init; }
}
