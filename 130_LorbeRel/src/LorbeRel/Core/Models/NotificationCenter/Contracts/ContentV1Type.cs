/*
 * Legacy content block kinds; Unknown is the zero default.
 */
namespace LorbeRel.Core.Models.NotificationCenter.Contracts;

public enum ContentV1Type
{
    Unknown,
    Image,
    BodyText,
    Headline,
}
