/*
 * Picks DirectContentTemplate only for a PopupWindow whose UseDefaultScrolling is false and
 * ScrollableContentTemplate for every other item, deferring to the base selector when the chosen
 * template is unset.
 */
using System.Windows;
using System.Windows.Controls;

namespace RalsaFen.Controls.Controls.Window;

internal sealed class PopupContentTemplateSelector : DataTemplateSelector
{
    public DataTemplate? DirectContentTemplate { get; set; }
    public DataTemplate? ScrollableContentTemplate { get; set; }

    public override DataTemplate SelectTemplate(object? item, DependencyObject container)
    {
        if (item is PopupWindow.PopupWindow popupWindow && !popupWindow.UseDefaultScrolling)
        {
            return DirectContentTemplate ?? base.SelectTemplate(item, container);
        }

        return ScrollableContentTemplate ?? base.SelectTemplate(item, container);
    }
}
