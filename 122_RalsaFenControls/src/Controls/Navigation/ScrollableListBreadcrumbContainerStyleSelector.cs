using System.Windows;
using System.Windows.Controls;

namespace RalsaFen.Controls.Controls.Navigation;

/// <summary>
/// Chooses item container styles for the list shown by an active list breadcrumb.
/// </summary>
internal sealed class ScrollableListBreadcrumbContainerStyleSelector : StyleSelector
{
    private readonly Style? _contentStyle = Application.Current?.Resources["ListContentItemStyle"] as Style;

    /// <summary>
    /// Fallback to default <see cref="StyleSelector"/> when needed.
    /// </summary>
    public StyleSelector? FallbackContainerStyleSelector { get; set; }

    public override Style SelectStyle(object item, DependencyObject container)
    {
        // The active content control is static, so the choice follows whichever breadcrumb list is
        // currently active.
        var contentControl = BreadcrumbControl.ActiveContentControl;
        if (contentControl is not null && contentControl.Content is FrameworkElement contentFrameworkElement)
        {
            // contentFrameworkElement(... OR contentControl) also contains the preserved `ItemTemplate` and 'ItemContainerStyle'
            // (copied in `BreadcrumbControl.PopulateCurrentListBreadcrumbContent` method.
            var containerStyle = BreadcrumbControl.GetListItemContainerStyle(contentFrameworkElement);
            if (containerStyle is not null)
            {
                // IndexOf compares items by equality, so a duplicate of the first item elsewhere
                // in the list also gets ListContentItemStyle.
                if (ItemsControl.ItemsControlFromItemContainer(container) is ItemsControl itemsControl
                    && itemsControl.Items.IndexOf(item) == 0)
                {
                    // Here we assume that when list is expanded
                    // then the first item becomes hidden under the `BreadcrumbControl`s `BreadcrumbPresenter`.
                    // Therefore we apply `ListContentItemStyle` to the first item, such that:
                    // 1) it becomes interactable,
                    // 2) its IsFocused state can be controlled when clicking on the first breadcrumb item, etc.
                    return _contentStyle;
                }

                return containerStyle;
            }
        }

        // Used when there is no active content or no preserved container style.
        return FallbackContainerStyleSelector?.SelectStyle(item, container) ??
               base.SelectStyle(item, container);
    }
}
