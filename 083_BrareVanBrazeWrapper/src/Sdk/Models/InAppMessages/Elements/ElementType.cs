/*
 * Six in-app message element kinds; default(ElementType) is Spacer, value zero.
 */
namespace BrareVan.BrazeWrapper.Sdk.Models.InAppMessages.Elements;

#pragma warning disable CS1591
public enum ElementType
{
    Spacer,
    Header,
    Paragraph,
    Footer,
    Image,
    Button,
}
#pragma warning restore CS1591
