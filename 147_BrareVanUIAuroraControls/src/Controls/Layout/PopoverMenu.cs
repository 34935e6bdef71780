using System.Windows;
using System.Windows.Controls;

namespace BrareVan.UI.Aurora.Controls.Controls.Layout;

/// <summary>
/// Represents a popover menu that appears similar to <see cref="ContextMenu"/> but has more flexibility and controls over content.
/// </summary>
public sealed class PopoverMenu : Popover
{
    static PopoverMenu()
    {
        FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
            typeof(PopoverMenu),
            new FrameworkPropertyMetadata(typeof(PopoverMenu)));
    }

    /// <summary>
    /// Create a new instance of the <see cref="PopoverMenu"/> class.
    /// </summary>
    public PopoverMenu()
    {
        // A weak subscription to its own Opened event; the menu's first item gets focus each time
        // it opens.
        WeakEventManager<PopoverMenu, RoutedEventArgs>.AddHandler(
            this, nameof(Opened), FocusFirstItem);
    }

    /// <inheritdoc/>
    protected override DependencyObject GetContainerForItemOverride()
    {
        // Items are wrapped in plain ContentPresenters instead of MenuItems, so PopoverMenuItem
        // and any other content keep their own look.
        return new ContentPresenter();
    }

    /// <inheritdoc/>
    protected override bool IsItemItsOwnContainerOverride(object item)
    {
        return item is ContentPresenter;
    }

    private void FocusFirstItem(object sender, RoutedEventArgs e)
    {
        // Container 0 can be null if the containers have not been generated yet; in that case no
        // item gets focus.
        if (Items.Count > 0
         && ItemContainerGenerator.ContainerFromIndex(0) is FrameworkElement first)
        {
            first.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }
    }
}
