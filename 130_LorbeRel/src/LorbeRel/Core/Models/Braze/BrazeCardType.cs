namespace LorbeRel.Core.Models.Braze;

public enum BrazeCardType
{
    ShortNews,
    BannerImage,
    CaptionedImage,
}
