/*
 * List item that reports mouse clicks and Enter or Space presses to its owning
 * SelectableMenuListView. Its automation peer raises a UI Automation selection event whenever the
 * item is selected.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using System.Windows.Automation.Peers;

namespace BrareVan.LorbeRel.Shell.Settings.Controls;

[ExcludeFromCodeCoverage(Justification = "Logic-free")]
internal class SelectableMenuListViewItem : ListBoxItem
{
    /// <summary>
    /// This makes the item use a default style keyed by its own type instead of the ListBoxItem
    /// style.
    /// </summary>
    static SelectableMenuListViewItem()
    {
        DefaultStyleKeyProperty.OverrideMetadata(
            typeof(SelectableMenuListViewItem),
            new FrameworkPropertyMetadata(typeof(SelectableMenuListViewItem)));
    }

    protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
    {
        base.OnMouseLeftButtonDown(e);
        // The base handler runs first, so the view is notified after normal item handling, even if
        // the item was already selected.
        NotifySelectionChanged();
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
        base.OnKeyDown(e);
        if (e.Key == Key.Enter || e.Key == Key.Space)
        {
            NotifySelectionChanged();
        }
    }

    private void NotifySelectionChanged()
    {
        // An item hosted by any other kind of items control sends no notification.
        if (ItemsControl.ItemsControlFromItemContainer(this) is SelectableMenuListView view)
        {
            view.NotifyItemClicked(this);
        }
    }

    protected override AutomationPeer OnCreateAutomationPeer()
    {
        return new SelectableMenuListViewItemAutomationPeer(this);
    }

    private sealed class SelectableMenuListViewItemAutomationPeer : UIElementAutomationPeer
    {
        internal SelectableMenuListViewItemAutomationPeer(SelectableMenuListViewItem owner) : base(owner)
        {
            // The weak subscription keeps the item from holding the peer alive through this
            // handler.
            WeakEventManager<SelectableMenuListViewItem, RoutedEventArgs>.AddHandler(
                owner,
                "Selected",
                RaiseSelectionChangedOnAutomationPeer);
        }

        private void RaiseSelectionChangedOnAutomationPeer(object? sender, RoutedEventArgs e)
        {
            RaiseAutomationEvent(AutomationEvents.SelectionItemPatternOnElementSelected);
        }
    }
}
