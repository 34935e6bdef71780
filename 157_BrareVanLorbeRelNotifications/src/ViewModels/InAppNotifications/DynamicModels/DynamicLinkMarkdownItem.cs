/*
 * Markdown span that also carries a link target and an analytics key.
 */
namespace BrareVan.LorbeRel.Notifications.ViewModels.InAppNotifications.DynamicModels;

public class DynamicLinkMarkdownItem : DynamicMarkdownItem
{
    public string Link { get; set; }

    public string AnalyticsKey { get; set; }

    public DynamicLinkMarkdownItem() { }
}
