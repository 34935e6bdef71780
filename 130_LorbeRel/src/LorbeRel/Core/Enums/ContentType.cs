/*
 * Kinds of content block, from images and text to buttons; Unknown is the zero default.
 */
namespace LorbeRel.Core.Enums;

public enum ContentType
{
    Unknown,
    BaseItem,
    Image,
    Buttons,
    ButtonsBlock,
    PrimaryButton,
    SecondaryButton,
    BodyText,
    ExtraText,
    Headline,
    BulletAndText,
    NumberAndText,
    IconAndText,
}
