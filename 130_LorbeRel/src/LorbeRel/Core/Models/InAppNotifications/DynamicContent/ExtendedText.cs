/*
 * A text item with an optional array of markdown items.
 */
namespace LorbeRel.Core.Models.InAppNotifications.DynamicContent;

public class ExtendedText : BasicItem
{
    public MarkdownItem[]? MarkdownItems { get; set; }
}
