/*
 * A spacer element with a required integer Height, printed after the inherited members in
 * ToString.
 */
using System.Text;

namespace BrareVan.BrazeWrapper.Sdk.Models.InAppMessages.Elements;

public record Spacer : ContentElement
{
    protected override bool PrintMembers(StringBuilder builder)
    {
        if (base.PrintMembers(builder))
        {
            builder.Append(", ");
        }

        builder.Append($"Height = {Height}");
        return true;
    }

    public override ElementType Type => ElementType.Spacer;

    /// <summary>
    /// There is no range check, so zero or negative values are kept as given.
    /// </summary>
    public required int Height { get; init; }
}
