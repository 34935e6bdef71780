/*
 * A text element whose reported element type is Header.
 */
namespace BrareVan.BrazeWrapper.Sdk.Models.InAppMessages.Elements;

public record Header : TextElement
{
    public override ElementType Type => ElementType.Header;
}
