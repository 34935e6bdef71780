/*
 * Abstract button item that stores its label, link and analytics key once at construction; OnClick
 * does nothing unless a subclass overrides it.
 */
namespace BrareVan.LorbeRel.Notifications.ViewModels.InAppNotifications.DynamicModels;

public abstract class DynamicButton : DynamicBaseItem
{
    protected readonly string HyperLink;
    protected readonly string AnalyticsKey;

    protected DynamicButton(
        string text,
        string hyperLink,
        string analyticsKey)
    {
        Text = text;
        HyperLink = hyperLink;
        AnalyticsKey = analyticsKey;
    }

    public virtual void OnClick() { }
}
