/*
 * Markdown span type that adds nothing to its base range.
 */
namespace BrareVan.LorbeRel.Notifications.ViewModels.InAppNotifications.DynamicModels;

public class DynamicBoldMarkdownItem : DynamicMarkdownItem
{
    public DynamicBoldMarkdownItem() { }
}
