/*
 * A text element whose reported element type is Paragraph.
 */
namespace BrareVan.BrazeWrapper.Sdk.Models.InAppMessages.Elements;

public record Paragraph : TextElement
{
    public override ElementType Type => ElementType.Paragraph;
}
