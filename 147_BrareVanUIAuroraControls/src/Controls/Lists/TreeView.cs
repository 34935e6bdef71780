/*
 * Extends the WPF tree view with its own item containers, its own automation peer and an optional
 * flat keyboard mode. With IsFlatKeyboardNavigation on, Up and Down move focus through the
 * currently visible rows as one flat list, and Left and Right are swallowed. Tab moves between a
 * row and its visible expander. The same setting adds a LayoutUpdated subscription that refreshes
 * set position and size on grouped rows after each layout. Separately, every item-generator status
 * change restamps top-level containers with their position in set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Input;
using BrareVan.UI.Aurora.Controls.Controls.Lists.Accessibility;
using BrareVan.UI.Aurora.Controls.Extensions;
using BrareVan.UI.Aurora.Controls.Shared;

namespace BrareVan.UI.Aurora.Controls.Controls.Lists;

public class TreeView : System.Windows.Controls.TreeView
{
    public static readonly DependencyProperty IndentationProperty;

    public static readonly DependencyProperty ExpandButtonAutomationNameProperty;

    public static readonly DependencyProperty CollapseButtonAutomationNameProperty;

    public static readonly DependencyProperty IsFlatKeyboardNavigationProperty;

    internal static readonly DependencyProperty ExpandedItemPaddingHorizontalProperty;

    /// <summary>
    /// Position written when a row's item cannot be found in its parent's Items, marking the
    /// automation position as not set instead of leaving an old value.
    /// </summary>
    private const int Unset = -1;

    static TreeView()
    {
        ExpandedItemPaddingHorizontalProperty = DependencyProperty.Register("ExpandedItemPaddingHorizontal", typeof(PaddingVariant), typeof(TreeView), new PropertyMetadata(PaddingVariant.None));
        IndentationProperty = DependencyProperty.Register("Indentation", typeof(double), typeof(TreeView), new PropertyMetadata(0.0));
        ExpandButtonAutomationNameProperty = DependencyProperty.Register("ExpandButtonAutomationName", typeof(string), typeof(TreeView), new PropertyMetadata(null));
        CollapseButtonAutomationNameProperty = DependencyProperty.Register("CollapseButtonAutomationName", typeof(string), typeof(TreeView), new PropertyMetadata(null));
        IsFlatKeyboardNavigationProperty = DependencyProperty.Register("IsFlatKeyboardNavigation", typeof(bool), typeof(TreeView), new PropertyMetadata(false, OnIsFlatKeyboardNavigationChanged));
        FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(TreeView), new FrameworkPropertyMetadata(defaultValue: null));
    }

    public TreeView()
    {
        // Weak subscription, so the generator does not keep this control alive; each status change
        // restamps top-level containers.
        WeakEventManager<ItemContainerGenerator, EventArgs>.AddHandler(base.ItemContainerGenerator, "StatusChanged", OnItemContainerGeneratorStatusChanged);
    }

    internal double Indentation
    {
        get
        {
            return (double)GetValue(IndentationProperty);
        }
        set
        {
            SetValue(IndentationProperty, value);
        }
    }

    public string ExpandButtonAutomationName
    {
        get
        {
            return (string)GetValue(ExpandButtonAutomationNameProperty);
        }
        set
        {
            SetValue(ExpandButtonAutomationNameProperty, value);
        }
    }

    public string CollapseButtonAutomationName
    {
        get
        {
            return (string)GetValue(CollapseButtonAutomationNameProperty);
        }
        set
        {
            SetValue(CollapseButtonAutomationNameProperty, value);
        }
    }

    public PaddingVariant ExpandedItemPaddingHorizontal
    {
        get
        {
            return (PaddingVariant)GetValue(ExpandedItemPaddingHorizontalProperty);
        }
        set
        {
            SetValue(ExpandedItemPaddingHorizontalProperty, value);
        }
    }

    public bool IsFlatKeyboardNavigation
    {
        get
        {
            return (bool)GetValue(IsFlatKeyboardNavigationProperty);
        }
        set
        {
            SetValue(IsFlatKeyboardNavigationProperty, value);
        }
    }

    protected override DependencyObject GetContainerForItemOverride()
    {
        return new TreeViewItem();
    }

    protected override AutomationPeer OnCreateAutomationPeer()
    {
        return new Accessibility.TreeViewAutomationPeer(this);
    }

    /// <summary>
    /// Items already of this TreeViewItem type are used directly. Anything else, including a plain
    /// WPF TreeViewItem, gets a new container from GetContainerForItemOverride.
    /// </summary>
    protected override bool IsItemItsOwnContainerOverride(object item)
    {
        if (item is not TreeViewItem)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// In flat mode the base handler is skipped. Marking a preview key handled stops the bubbling
    /// KeyDown, so the built-in tree navigation never sees these keys. Keys other than arrows and
    /// Tab pass through unhandled.
    /// </summary>
    protected override void OnPreviewKeyDown(KeyEventArgs e)
    {
        if (!IsFlatKeyboardNavigation)
        {
            base.OnPreviewKeyDown(e);
            return;
        }

        // Without a visual source there is no row to start from, so the key is left unhandled.
        if (e.OriginalSource is not Visual visual)
        {
            return;
        }

        switch (e.Key)
        {
            case Key.Up:
            case Key.Down:
                // If focus is not inside any row, the lookup yields null and MoveFocus focuses the
                // first visible row.
                MoveFocus(visual.FindAncestor<TreeViewItem>(this), e.Key == Key.Down ? 1 : -1);
                e.Handled = true;
                break;
            // Consumed with no action, so in flat mode arrow keys cannot expand, collapse or step
            // into rows.
            case Key.Left:
            case Key.Right:
                e.Handled = true;
                break;
            case Key.Tab:
                // Tab is consumed only when HandleTab reports success; otherwise normal tab
                // navigation runs.
                e.Handled = HandleTab(visual, e.KeyboardDevice.Modifiers.HasFlag(ModifierKeys.Shift));
                break;
        }
    }

    /// <summary>
    /// Removing first and adding only for true leaves at most one LayoutUpdated handler, and
    /// layout-driven set info updates run only while flat mode is on.
    /// </summary>
    private static void OnIsFlatKeyboardNavigationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not TreeView treeView)
        {
            return;
        }

        WeakEventManager<TreeView, EventArgs>.RemoveHandler(treeView, "LayoutUpdated", treeView.OnLayoutUpdated);
        if ((bool)e.NewValue)
        {
            WeakEventManager<TreeView, EventArgs>.AddHandler(treeView, "LayoutUpdated", treeView.OnLayoutUpdated);
        }
    }

    private void OnLayoutUpdated(object? sender, EventArgs e)
    {
        UpdateSetInfo();
    }

    /// <summary>
    /// Tab from a row moves to the row's visible Expander template part, and Shift+Tab from the
    /// expander returns to the row's focus target. It returns false, leaving normal tab navigation
    /// in charge, when there is no visible expander, for Shift+Tab from the row, and for Tab from
    /// the expander. Forward Tab returns whatever Focus() reports.
    /// </summary>
    private bool HandleTab(Visual source, bool backward)
    {
        var treeViewItem = source.FindAncestor<TreeViewItem>(this);
        if (treeViewItem?.Template?.FindName("Expander", treeViewItem) is not UIElement { IsVisible: true } expander)
        {
            return false;
        }

        // Focus counts as on the expander when the source is the expander or any element inside
        // it.
        var isExpanderSource = ReferenceEquals(source, expander) || source.IsDescendantOf(expander);
        if (!backward && !isExpanderSource)
        {
            return expander.Focus();
        }

        if (backward && isExpanderSource)
        {
            FocusRow(treeViewItem);
            return true;
        }

        return false;
    }

    /// <summary>
    /// The visible row list is rebuilt on each key press, so rows just expanded or hidden are taken
    /// into account. Example: with rows [A, B, C], Down on B gives index 1 + 1 = 2 and focuses C.
    /// Down on C gives 3, which is out of range, so focus stays. A current row missing from the
    /// list (index -1) does nothing.
    /// </summary>
    private void MoveFocus(TreeViewItem? current, int direction)
    {
        var rows = new List<TreeViewItem>();
        CollectVisibleRows(this, rows);
        if (rows.Count == 0)
        {
            return;
        }

        if (current is null)
        {
            FocusRow(rows[0]);
            return;
        }

        var index = rows.IndexOf(current);
        var movedIndex = index + direction;
        if (index >= 0 && movedIndex >= 0 && movedIndex < rows.Count)
        {
            FocusRow(rows[movedIndex]);
        }
    }

    /// <summary>
    /// Runs only when the tree groups its items. For each visible row whose own items control
    /// groups, it writes the row's 1-based index in that control's Items and the item count.
    /// Example: the third of five items gets position 3 and size 5.
    /// </summary>
    private void UpdateSetInfo()
    {
        if (!IsGrouping)
        {
            return;
        }

        var rows = new List<TreeViewItem>();
        CollectVisibleRows(this, rows);
        foreach (var row in rows)
        {
            var itemsControl = ItemsControl.ItemsControlFromItemContainer(row);
            if (itemsControl is null || !itemsControl.IsGrouping)
            {
                continue;
            }

            var item = itemsControl.ItemContainerGenerator.ItemFromContainer(row);
            ApplySetInfo(row, PositionOrUnset(itemsControl.Items.IndexOf(item)), itemsControl.Items.Count);
        }
    }

    private static void FocusRow(TreeViewItem row)
    {
        if (FindRowFocusTarget(row) is { } focusTarget)
        {
            focusTarget.BringIntoView();
            focusTarget.Focus();
        }
    }

    /// <summary>
    /// Writes only on change, since this runs after every layout pass and repeated identical writes
    /// would be redundant.
    /// </summary>
    private static void ApplySetInfo(DependencyObject element, int position, int size)
    {
        if (AutomationProperties.GetPositionInSet(element) != position)
        {
            AutomationProperties.SetPositionInSet(element, position);
        }

        if (AutomationProperties.GetSizeOfSet(element) != size)
        {
            AutomationProperties.SetSizeOfSet(element, size);
        }
    }

    /// <summary>
    /// Converts a 0-based index to 1-based and keeps not-found as Unset. Examples: 0 becomes 1, 4
    /// becomes 5, and -1 becomes -1.
    /// </summary>
    private static int PositionOrUnset(int index)
    {
        return index >= 0 ? index + 1 : Unset;
    }

    /// <summary>
    /// Depth-first pre-order walk of the visual tree, so rows come out in top-to-bottom display
    /// order. Hidden rows are skipped together with their subtree, and collapsed rows are added
    /// without descending into them. Other elements are searched through for nested rows.
    /// </summary>
    private static void CollectVisibleRows(DependencyObject parent, List<TreeViewItem> rows)
    {
        for (var i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
        {
            var child = VisualTreeHelper.GetChild(parent, i);
            if (child is TreeViewItem row)
            {
                if (!row.IsVisible)
                {
                    continue;
                }

                rows.Add(row);
                if (row.IsExpanded)
                {
                    CollectVisibleRows(row, rows);
                }

                continue;
            }

            CollectVisibleRows(child, rows);
        }
    }

    /// <summary>
    /// Prefers the template's PART_Header element; without one, it searches the whole row, which
    /// returns the row itself if the row is focusable and visible.
    /// </summary>
    private static FrameworkElement? FindRowFocusTarget(TreeViewItem row)
    {
        var header = row.Template?.FindName("PART_Header", row) as DependencyObject;
        return FindFirstFocusable(header ?? row);
    }

    /// <summary>
    /// Returns the element itself if it is a visible, focusable FrameworkElement. Otherwise it
    /// returns the first such descendant in depth-first child order, or null when none exists.
    /// </summary>
    private static FrameworkElement? FindFirstFocusable(DependencyObject parent)
    {
        if (parent is FrameworkElement { Focusable: true, IsVisible: true } element)
        {
            return element;
        }

        for (var i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
        {
            if (FindFirstFocusable(VisualTreeHelper.GetChild(parent, i)) is { } focusable)
            {
                return focusable;
            }
        }

        return null;
    }

    /// <summary>
    /// Restamps position and size of this tree's top-level containers after generation finishes.
    /// </summary>
    private void OnItemContainerGeneratorStatusChanged(object? sender, EventArgs e)
    {
        this.UpdatePositionInSetProperties();
    }
}
