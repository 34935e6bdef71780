using System.Windows;
using System.Windows.Controls;
using BrareVan.LorbeRel.Notifications.ViewModels.InAppNotifications.DynamicModels;

namespace BrareVan.LorbeRel.Notifications.Views.InAppNotifications.Templates;

public class InAppDynamicNotificationLayoutTemplateSelector : DataTemplateSelector
{
    public DataTemplate? TemplateWithImage { get; set; }

    public DataTemplate? TemplateWithoutImage { get; set; }

    public override DataTemplate? SelectTemplate(object item, DependencyObject container)
    {
        // This template selector is used to determine which dynamic notification template to render based on whether the notification has an image or not. We check if the item is a DynamicContent and if it has an image, then we return the template for dynamic notifications with image. Otherwise, we return the template for dynamic notifications without image.
        if (item is DynamicContent content)
        {
            // Content with no image picks TemplateWithoutImage. Either template may be null if it
            // was not set, and non-DynamicContent items fall back to the base selector.
            if (!content.HasImage)
            {
                return TemplateWithoutImage;
            }

            return TemplateWithImage;
        }

        return base.SelectTemplate(item, container);
    }
}
