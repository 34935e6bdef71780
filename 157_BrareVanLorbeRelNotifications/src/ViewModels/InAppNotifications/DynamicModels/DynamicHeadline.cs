/*
 * Headline item whose text goes straight to the base constructor.
 */
namespace BrareVan.LorbeRel.Notifications.ViewModels.InAppNotifications.DynamicModels;

public class DynamicHeadline : DynamicBaseItem
{
    public DynamicHeadline(string text)
        : base(text) { }
}
