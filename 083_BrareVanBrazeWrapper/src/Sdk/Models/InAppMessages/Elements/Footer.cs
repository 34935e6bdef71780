/*
 * A text element whose reported element type is Footer.
 */
namespace BrareVan.BrazeWrapper.Sdk.Models.InAppMessages.Elements;

public record Footer : TextElement
{
    public override ElementType Type => ElementType.Footer;
}
