/*
 * Chooses the data template for content hosted directly in a BreadcrumbControl. If the control has
 * an active list breadcrumb, the list template is used. If the wrapped element is not marked for
 * default scrolling, the non-scrolling direct template is used. Otherwise the scrollable direct
 * template applies. The templates are read from application resources once, when the selector is
 * constructed, and any that is missing or not a DataTemplate falls back to the base selection.
 */
using System.Windows;
using System.Windows.Controls;

namespace RalsaFen.Controls.Controls.Navigation;

internal sealed class BreadcrumbsContentSelector : DataTemplateSelector
{
    private readonly DataTemplate? _listTemplate = Application.Current?.Resources["ListContent"] as DataTemplate;
    private readonly DataTemplate? _directScrollableContent = Application.Current?.Resources["DirectScrollableContent"] as DataTemplate;
    private readonly DataTemplate? _directContent = Application.Current?.Resources["DirectContent"] as DataTemplate;

    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
        // Only a ContentControl whose parent is a BreadcrumbControl is handled. All other items go
        // straight to the base selector.
        if (item is ContentControl { Parent: BreadcrumbControl breadcrumbControl })
        {
            if (breadcrumbControl.ActiveListBreadcrumb != null)
            {
                return _listTemplate ?? base.SelectTemplate(item, container);
            }

            // When the content is not a ContentControl wrapping a FrameworkElement, this test
            // fails and the scrollable template is chosen.
            if (TryGetFrameworkElement(breadcrumbControl, out var frameworkElement)
                && !BreadcrumbControl.GetUseDefaultScrolling(frameworkElement!))
            {
                // If caller hasn't labeled an element to use 'DefaultScrolling',
                // then the content area of <see cref="BreadcrumbControl"/> become unscrollable.
                return _directContent ?? base.SelectTemplate(item, container);
            }

            return _directScrollableContent ?? base.SelectTemplate(item, container);
        }

        return base.SelectTemplate(item, container);
    }

    /// <summary>
    /// Succeeds only when the control's Content is a ContentControl whose own Content is a
    /// FrameworkElement, and returns that inner element.
    /// </summary>
    private bool TryGetFrameworkElement(BreadcrumbControl breadcrumbControl, out FrameworkElement? frameworkElement)
    {
        if (breadcrumbControl.Content is ContentControl { Content: FrameworkElement fe })
        {
            frameworkElement = fe;
            return true;
        }

        frameworkElement = null;
        return false;
    }
}
