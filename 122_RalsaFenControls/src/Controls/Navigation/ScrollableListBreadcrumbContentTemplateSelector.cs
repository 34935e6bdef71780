using System.Windows;
using System.Windows.Controls;

namespace RalsaFen.Controls.Controls.Navigation;

/// <summary>
/// Supplies the item template preserved on the active breadcrumb's content, or falls back when
/// there is none.
/// </summary>
internal sealed class ScrollableListBreadcrumbContentTemplateSelector : DataTemplateSelector
{
    /// <summary>
    /// Fallback to default <see cref="DataTemplateSelector"/> when needed.
    /// </summary>
    public DataTemplateSelector? FallbackDataTemplateSelector { get; set; }

    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
        var contentControl = BreadcrumbControl.ActiveContentControl;
        if (contentControl is not null && contentControl.Content is FrameworkElement contentFrameworkElement)
        {
            // contentFrameworkElement(... OR contentControl) also contains the preserved `ItemTemplate` and 'ItemContainerStyle'
            // (copied in `BreadcrumbControl.PopulateCurrentListBreadcrumbContent` method.
            var itemTemplate = BreadcrumbControl.GetListItemTemplate(contentFrameworkElement);
            if (itemTemplate is not null)
            {
                return itemTemplate;
            }
        }

        return FallbackDataTemplateSelector?.SelectTemplate(item, container) ??
               base.SelectTemplate(item, container);
    }
}
