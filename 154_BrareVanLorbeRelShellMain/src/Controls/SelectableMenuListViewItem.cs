/*
 * A ListBoxItem container for SelectableMenuListView that carries a CornerRadius dependency
 * property and, after base handling, asks its owning list to select it on a left mouse press or on
 * Enter or Space. Its automation peer subscribes weakly to the Selected event and raises an
 * element-selected automation event whenever the item becomes selected.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;
using BrareVan.UI.Aurora.Controls.Shared;

namespace BrareVan.LorbeRel.Shell.Main.Controls;

internal class SelectableMenuListViewItem : ListBoxItem, ICornerRadius
{
    /// <summary>
    /// Defaults to a zero radius and backs the ICornerRadius member.
    /// </summary>
    public static readonly DependencyProperty CornerRadiusProperty =
        DependencyProperty.Register(
            nameof(CornerRadius),
            typeof(CornerRadius),
            typeof(SelectableMenuListViewItem),
            new PropertyMetadata(new CornerRadius()));

    static SelectableMenuListViewItem()
    {
        // Makes WPF look up the style keyed by this type.
        DefaultStyleKeyProperty.OverrideMetadata(typeof(SelectableMenuListViewItem),
                new FrameworkPropertyMetadata(typeof(SelectableMenuListViewItem)));
    }

    public CornerRadius CornerRadius
    {
        get => (CornerRadius)GetValue(CornerRadiusProperty);
        set => SetValue(CornerRadiusProperty, value);
    }

    protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
    {
        base.OnMouseLeftButtonDown(e);
        NotifySelectionChanged();
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
        base.OnKeyDown(e);

        // Enter and Space select; any other key gets base handling only.
        if (e.Key is Key.Enter or Key.Space)
        {
            NotifySelectionChanged();
        }
    }

    /// <summary>
    /// Does nothing if the item is not inside a SelectableMenuListView; the owner then skips button
    /// tabs and unknown items.
    /// </summary>
    private void NotifySelectionChanged()
    {
        (ItemsControl.ItemsControlFromItemContainer(this) as SelectableMenuListView)?.NotifyItemClicked(this);
    }

    protected override AutomationPeer OnCreateAutomationPeer()
    {
        return new SelectableMenuListViewItemAutomationPeer(this);
    }

    private sealed class SelectableMenuListViewItemAutomationPeer : UIElementAutomationPeer
    {
        internal SelectableMenuListViewItemAutomationPeer(SelectableMenuListViewItem owner)
            : base(owner)
        {
            // Weak subscription, so the item's event does not keep this peer alive.
            WeakEventManager<SelectableMenuListViewItem, RoutedEventArgs>
                .AddHandler(owner, nameof(owner.Selected), RaiseSelectionChangedOnAutomationPeer);
        }

        private void RaiseSelectionChangedOnAutomationPeer(object? sender, RoutedEventArgs e)
        {
            RaiseAutomationEvent(AutomationEvents.SelectionItemPatternOnElementSelected);
        }
    }
}
