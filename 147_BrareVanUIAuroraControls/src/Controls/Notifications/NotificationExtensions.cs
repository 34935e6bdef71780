/*
 * Defines an attached ContentType property that any element can carry, defaulting to
 * NotificationContentType.Default, with the standard static get and set accessors around it.
 */
using System.Windows;

namespace BrareVan.UI.Aurora.Controls.Controls.Notifications;

public static class NotificationExtensions
{
    public static readonly DependencyProperty ContentTypeProperty = DependencyProperty.RegisterAttached(
        "ContentType", typeof(NotificationContentType), typeof(NotificationExtensions),
        new PropertyMetadata(NotificationContentType.Default));

    public static void SetContentType(DependencyObject element, NotificationContentType value)
    {
        element.SetValue(ContentTypeProperty, value);
    }

    public static NotificationContentType GetContentType(DependencyObject element)
    {
        return (NotificationContentType)element.GetValue(ContentTypeProperty);
    }
}
