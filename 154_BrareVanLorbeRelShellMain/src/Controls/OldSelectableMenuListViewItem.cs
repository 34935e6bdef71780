/*
 * A ListBoxItem container that, after its base handling, asks its owning OldSelectableMenuListView
 * to select it on a left mouse press or on Enter or Space. Its automation peer listens weakly to
 * the item's Selected event and raises an element-selected automation event each time it fires.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;

namespace BrareVan.LorbeRel.Shell.Main.Controls;

internal class OldSelectableMenuListViewItem : ListBoxItem
{
    static OldSelectableMenuListViewItem()
    {
        // Makes WPF look up the style keyed by this type.
        DefaultStyleKeyProperty.OverrideMetadata(typeof(OldSelectableMenuListViewItem),
                new FrameworkPropertyMetadata(typeof(OldSelectableMenuListViewItem)));
    }

    protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
    {
        base.OnMouseLeftButtonDown(e);
        NotifySelectionChanged();
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
        base.OnKeyDown(e);

        // Only these two keys select; any other key gets base handling only.
        if (e.Key is Key.Enter or Key.Space)
        {
            NotifySelectionChanged();
        }
    }

    /// <summary>
    /// Does nothing when the item is not hosted in an OldSelectableMenuListView, since the lookup
    /// or the as-cast yields null.
    /// </summary>
    private void NotifySelectionChanged()
    {
        (ItemsControl.ItemsControlFromItemContainer(this) as OldSelectableMenuListView)?.NotifyItemClicked(this);
    }

    protected override AutomationPeer OnCreateAutomationPeer()
    {
        return new SelectableMenuListViewItemAutomationPeer(this);
    }

    private sealed class SelectableMenuListViewItemAutomationPeer : UIElementAutomationPeer
    {
        internal SelectableMenuListViewItemAutomationPeer(OldSelectableMenuListViewItem owner)
            : base(owner)
        {
            // Weak subscription, so the item's event does not keep this peer alive.
            WeakEventManager<OldSelectableMenuListViewItem, RoutedEventArgs>
                .AddHandler(owner, nameof(owner.Selected), RaiseSelectionChangedOnAutomationPeer);
        }

        private void RaiseSelectionChangedOnAutomationPeer(object? sender, RoutedEventArgs e)
        {
            RaiseAutomationEvent(AutomationEvents.SelectionItemPatternOnElementSelected);
        }
    }
}
