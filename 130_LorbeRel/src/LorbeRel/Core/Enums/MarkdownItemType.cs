/*
 * Kinds of markdown span; Unknown is the zero default, so an unset span reads as Unknown.
 */
namespace LorbeRel.Core.Enums;

public enum MarkdownItemType
{
    Unknown,
    Bold,
    Hyperlink,
}
