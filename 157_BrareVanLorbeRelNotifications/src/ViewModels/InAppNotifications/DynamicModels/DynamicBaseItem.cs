/*
 * Common base for dynamic content items, carrying one settable text that defaults to empty.
 */
namespace BrareVan.LorbeRel.Notifications.ViewModels.InAppNotifications.DynamicModels;

public class DynamicBaseItem
{
    public DynamicBaseItem(string text)
    {
        Text = text;
    }

    public DynamicBaseItem() { }

    public string Text { get; set; } = string.Empty;
}
