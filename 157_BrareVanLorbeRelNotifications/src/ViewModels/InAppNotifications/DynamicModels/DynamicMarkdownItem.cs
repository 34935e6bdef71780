/*
 * Base markdown span that marks a range with integer lower and upper bounds.
 */
namespace BrareVan.LorbeRel.Notifications.ViewModels.InAppNotifications.DynamicModels;

public class DynamicMarkdownItem
{
    public int LowerBound { get; set; }

    public int UpperBound { get; set; }

    public DynamicMarkdownItem() { }
}
