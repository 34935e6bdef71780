/*
 * Picks the container style by position. The first item of a list box–type container gets one
 * style, and later items get a style from a nested selector or a fixed style. Each missing choice
 * falls through to the next option and finally to the base selector.
 */
using System.Windows;
using System.Windows.Controls;

namespace RalsaFen.Controls.Controls.Lists;

public sealed class ScrollableContentStyleSelector : StyleSelector
{
    public Style FirstItemStyle { get; set; }

    public Style RemainingItemsStyle { get; set; }

    public StyleSelector RemainingItemsStyleSelector { get; set; }

    public override Style SelectStyle(object item, DependencyObject container)
    {
        // Non-ListBoxItem containers, such as plain ContentPresenters, always get the base result.
        if (container is not System.Windows.Controls.ListBoxItem)
        {
            return base.SelectStyle(item, container);
        }

        ItemsControl itemControl = ItemsControl.ItemsControlFromItemContainer(container);
        if (itemControl == null)
        {
            return base.SelectStyle(item, container);
        }

        // IndexOf finds the first match, so a later duplicate of the first item also gets
        // FirstItemStyle. For items [A, B, A], both A containers get it.
        if (itemControl.Items.IndexOf(item) == 0)
        {
            return this.FirstItemStyle ?? base.SelectStyle(item, container);
        }

        if (this.RemainingItemsStyleSelector != null)
        {
            // The order is the nested selector's style, then RemainingItemsStyle, then the base
            // result, each used only when the earlier one is null.
            return this.RemainingItemsStyleSelector.SelectStyle(item, container) ??
                   this.RemainingItemsStyle ??
                   base.SelectStyle(item, container);
        }

        return this.RemainingItemsStyle ?? base.SelectStyle(item, container);
    }
}
