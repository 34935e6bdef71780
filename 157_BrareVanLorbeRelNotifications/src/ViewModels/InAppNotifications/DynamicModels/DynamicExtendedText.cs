/*
 * Text item that can carry an optional array of markdown spans, which is null when unset.
 */
namespace BrareVan.LorbeRel.Notifications.ViewModels.InAppNotifications.DynamicModels;

public class DynamicExtendedText : DynamicBaseItem
{
    public DynamicMarkdownItem[]? MarkdownItems { get; set; }

    public DynamicExtendedText() { }
}
