/*
 * A dropdown selector built on Selector. Its list is a PopoverMenu set as the control's
 * ContextMenu and opened through PopoverBehavior. The menu shows the same Items collection, using
 * either the caller's ItemTemplate or a generated template bound to DisplayMemberPath. A click, a
 * mouse-up on a pressed item, Enter or Space maps the chosen container back to its data item and
 * sets SelectedItem. Selection changes recompute SelectedItemText and report value changes to the
 * SelectAutomationPeer. Popover open and close set the read-only IsDropDownOpen, which reports
 * expand and collapse changes to the same peer.
 */
namespace BrareVan.UI.Aurora.Controls.Controls.Input;

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Threading;
using BrareVan.UI.Aurora.Controls.Controls.Input.Accessibility;
using BrareVan.UI.Aurora.Controls.Controls.Layout;
using BrareVan.UI.Aurora.Controls.Extensions;
using BrareVan.UI.Aurora.Controls.Shared;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Input;

public class Select : Selector, ICornerRadius, IVersionedControl
{
    /// <summary>
    /// Created once in the constructor and used as the ContextMenu, so PopoverBehavior opens this
    /// same instance.
    /// </summary>
    private readonly PopoverMenu _popoverMenu;

    /// <summary>
    /// Private scratch property for GetItemText. A DisplayMemberPath binding is set on a throwaway
    /// DependencyObject, and the result is read back from this property.
    /// </summary>
    private static readonly DependencyProperty EvaluatedTextProperty =
        DependencyProperty.RegisterAttached(
            "EvaluatedText",
            typeof(string),
            typeof(Select),
            new PropertyMetadata(null));

    public static readonly DependencyProperty HasErrorProperty =
        DependencyProperty.Register(
            nameof(HasError),
            typeof(bool),
            typeof(Select),
            new PropertyMetadata(false));

    public static readonly DependencyProperty SuggestionProperty =
        DependencyProperty.Register(
            nameof(Suggestion),
            typeof(string),
            typeof(Select),
            new PropertyMetadata(string.Empty));

    public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register(
        nameof(CornerRadius),
        typeof(CornerRadius),
        typeof(Select),
        new PropertyMetadata(
            default(CornerRadius),
            (_, _) => { },
            CornerRadiusCoerceValueCallback));

    /// <summary>
    /// Read-only to callers. Only the popover Opened and Closed handlers change it, through the
    /// private setter.
    /// </summary>
    private static readonly DependencyPropertyKey IsDropDownOpenPropertyKey =
        DependencyProperty.RegisterReadOnly(
            nameof(IsDropDownOpen),
            typeof(bool),
            typeof(Select),
            new PropertyMetadata(false, OnIsDropDownOpenChanged));

    public static readonly DependencyProperty IsDropDownOpenProperty = IsDropDownOpenPropertyKey.DependencyProperty;

    private static readonly DependencyPropertyKey SelectedItemTextPropertyKey =
        DependencyProperty.RegisterReadOnly(
            nameof(SelectedItemText),
            typeof(string),
            typeof(Select),
            new PropertyMetadata(string.Empty));

    public static readonly DependencyProperty SelectedItemTextProperty = SelectedItemTextPropertyKey.DependencyProperty;

    /// <summary>
    /// Always 1.0, and a new Version instance is built on each read.
    /// </summary>
    public Version Version => new(1, 0);

    static Select()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(Select), new FrameworkPropertyMetadata(typeof(Select)));
    }

    public Select()
    {
        // ItemsSource is this control's own Items, so the menu lists the same entries in the same
        // order.
        _popoverMenu = new PopoverMenu
        {
            HorizontalAnchor = HorizontalAnchorAlignment.Left,
            ItemsSource = Items,
            ItemTemplate = CreateDefaultItemTemplate(),
        };

        // Bind PopoverMenu width to the Select width so the popover behaves like a normal responsive dropdown list.
        _popoverMenu.SetBinding(WidthProperty, new Binding(nameof(ActualWidth)) { Source = this });

        // Handles PopoverMenuItem.ClickEvent as it reaches the menu. The clicked item is resolved
        // from the event's OriginalSource.
        _popoverMenu.AddHandler(PopoverMenuItem.ClickEvent, new RoutedEventHandler(OnMenuItemClick));

        WeakEventManager<PopoverMenu, RoutedEventArgs>.AddHandler(_popoverMenu, nameof(PopoverMenu.Opened), OnPopoverOpened);
        WeakEventManager<PopoverMenu, RoutedEventArgs>.AddHandler(_popoverMenu, nameof(PopoverMenu.Closed), OnPopoverClosed);
        WeakEventManager<PopoverMenu, KeyEventArgs>.AddHandler(_popoverMenu, nameof(PopoverMenu.PreviewKeyDown), OnPopoverPreviewKeyDown);
        WeakEventManager<PopoverMenu, MouseButtonEventArgs>.AddHandler(_popoverMenu, nameof(UIElement.PreviewMouseLeftButtonUp), OnPopoverPreviewMouseLeftButtonUp);
        // Disabling the control closes an open dropdown through OnIsEnabledChanged.
        IsEnabledChanged += OnIsEnabledChanged;

        ContextMenu = _popoverMenu;
        PopoverBehavior.SetUseContextMenuAsPopover(this, true);
    }

    #region Properties

    public bool HasError
    {
        get => (bool)GetValue(HasErrorProperty);
        set => SetValue(HasErrorProperty, value);
    }

    public string Suggestion
    {
        get => (string)GetValue(SuggestionProperty);
        set => SetValue(SuggestionProperty, value);
    }

    public CornerRadius CornerRadius
    {
        get => (CornerRadius)GetValue(CornerRadiusProperty);
        set => SetValue(CornerRadiusProperty, value);
    }

    public bool IsDropDownOpen
    {
        get => (bool)GetValue(IsDropDownOpenProperty);
        private set => SetValue(IsDropDownOpenPropertyKey, value);
    }

    public string SelectedItemText
    {
        get => (string)GetValue(SelectedItemTextProperty);
        private set => SetValue(SelectedItemTextPropertyKey, value);
    }

    #endregion

    internal void OpenDropDown()
    {
        // Does nothing when the popover is already open or the control is disabled.
        if (!IsPopoverOpen && IsEnabled)
        {
            PopoverBehavior.OpenContextMenu(this);
        }
    }

    internal void CloseDropDown()
    {
        _popoverMenu.IsOpen = false;
    }

    internal bool IsPopoverOpen => _popoverMenu.IsOpen;

    /// <summary>
    /// Compares each item's display text case-sensitively with an ordinal comparison. The first
    /// match wins, so later items with the same text are never picked. Returns false and leaves the
    /// selection as it was when nothing matches.
    /// </summary>
    internal bool SelectByText(string text)
    {
        foreach (object item in Items)
        {
            if (string.Equals(GetItemText(item), text, StringComparison.Ordinal))
            {
                SetCurrentValue(SelectedItemProperty, item);
                return true;
            }
        }

        return false;
    }

    protected override AutomationPeer? OnCreateAutomationPeer()
    {
        return new SelectAutomationPeer(this);
    }

    protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
    {
        CoerceValue(CornerRadiusProperty);
        base.OnRenderSizeChanged(sizeInfo);
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
        base.OnKeyDown(e);

        // Stops when base Selector handling already consumed the key, or when focus is on a child
        // element rather than the control itself.
        if (e.Handled || !IsKeyboardFocused)
        {
            return;
        }

        switch (e.Key)
        {
            case Key.Down:
                e.Handled = true;
                SelectAdjacentItem(1);
                break;
            case Key.Up:
                e.Handled = true;
                SelectAdjacentItem(-1);
                break;
            case Key.Left:
            case Key.Right:
                // Prevent WPF's Selector from changing selection on horizontal arrows.
                e.Handled = true;
                break;
        }
    }

    private void SelectAdjacentItem(int step)
    {
        if (Items.Count == 0)
        {
            return;
        }

        // With no selection, Down picks index 0 and Up gives -1, which the check below ignores.
        // Otherwise the step is clamped with no wraparound: with 5 items, index 4 plus 1 stays 4.
        int index = SelectedIndex < 0
            ? step > 0 ? 0 : -1
            : Math.Clamp(SelectedIndex + step, 0, Items.Count - 1);

        // Skipping an unchanged index means nothing is set at either end of the list.
        if (index >= 0 && index != SelectedIndex)
        {
            SetCurrentValue(SelectedIndexProperty, index);
        }
    }

    protected override void OnSelectionChanged(SelectionChangedEventArgs e)
    {
        base.OnSelectionChanged(e);
        UpdateSelectedItemText();
    }

    protected override void OnDisplayMemberPathChanged(string oldDisplayMemberPath, string newDisplayMemberPath)
    {
        base.OnDisplayMemberPathChanged(oldDisplayMemberPath, newDisplayMemberPath);

        // The generated template bakes DisplayMemberPath into its binding, so a new path needs a
        // new template. A caller-supplied ItemTemplate is left alone.
        if (ItemTemplate == null)
        {
            // Keep the implicit template in sync with plain Select options.
            _popoverMenu.ItemTemplate = CreateDefaultItemTemplate();
        }

        UpdateSelectedItemText();
    }

    protected override void OnItemTemplateChanged(DataTemplate oldItemTemplate, DataTemplate? newItemTemplate)
    {
        base.OnItemTemplateChanged(oldItemTemplate, newItemTemplate);

        // Clearing ItemTemplate falls back to the generated template bound to DisplayMemberPath.
        _popoverMenu.ItemTemplate = newItemTemplate ?? CreateDefaultItemTemplate();
    }

    private DataTemplate CreateDefaultItemTemplate()
    {
        FrameworkElementFactory menuItemFactory = new(typeof(PopoverMenuItem));
        // A null DisplayMemberPath becomes an empty path, which binds the item text to the whole
        // data item.
        menuItemFactory.SetBinding(PopoverMenuItem.TextProperty, new Binding(DisplayMemberPath ?? string.Empty));

        DataTemplate template = new() { VisualTree = menuItemFactory };
        // Sealed, so the template can no longer be changed once it is handed to the menu.
        template.Seal();

        return template;
    }

    private void UpdateSelectedItemText()
    {
        string text = GetItemText(SelectedItem);

        // Returning early on equal text means the peer gets no change event when the selection
        // moves between items that show the same text.
        if (text == SelectedItemText)
        {
            return;
        }

        string oldText = SelectedItemText;

        SelectedItemText = text;

        (UIElementAutomationPeer.FromElement(this) as SelectAutomationPeer)?.RaiseValueChanged(oldText, text);
    }

    private string GetItemText(object? item)
    {
        if (item == null)
        {
            return string.Empty;
        }

        if (string.IsNullOrEmpty(DisplayMemberPath))
        {
            return item.ToString() ?? string.Empty;
        }

        // Evaluate DisplayMemberPath through a binding, which also handles nested paths and indexers.
        DependencyObject source = new();

        // The binding uses the item as its Source and is read straight back through GetValue. A
        // null result becomes an empty string.
        BindingOperations.SetBinding(source, EvaluatedTextProperty, new Binding(DisplayMemberPath) { Source = item });

        return (string)source.GetValue(EvaluatedTextProperty) ?? string.Empty;
    }

    private void OnMenuItemClick(object sender, RoutedEventArgs e)
    {
        SelectFromMenuElement(e.OriginalSource);
    }

    private void OnPopoverPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
        // Acts only when the mouse-up lands inside a PopoverMenuItem that reports IsPressed.
        if (e.OriginalSource is DependencyObject element
            && FindMenuItem(element) is { IsPressed: true })
        {
            SelectFromMenuElement(element);
        }
    }

    private void SelectFromMenuElement(object element)
    {
        if (element is DependencyObject dependencyObject
            && ItemsControl.ContainerFromElement(_popoverMenu, dependencyObject) is { } container)
        {
            object item = _popoverMenu.ItemContainerGenerator.ItemFromContainer(container);

            // UnsetValue means the container maps to no data item, so the selection is left
            // unchanged.
            if (item != DependencyProperty.UnsetValue)
            {
                SetCurrentValue(SelectedItemProperty, item);
            }
        }
    }

    private static PopoverMenuItem? FindMenuItem(DependencyObject element)
    {
        // Climbs the visual tree for Visual elements and the logical tree for others. Reaching the
        // root without finding a PopoverMenuItem returns null.
        while (element != null && element is not PopoverMenuItem)
        {
            element = element is Visual
                ? VisualTreeHelper.GetParent(element)
                : LogicalTreeHelper.GetParent(element);
        }
        return element as PopoverMenuItem;
    }

    private void OnPopoverOpened(object sender, RoutedEventArgs e)
    {
        IsDropDownOpen = true;

        // Focus is moved only after the popover content has been generated and measured.
        Dispatcher.InvokeAsync(FocusSelectedItem, DispatcherPriority.Loaded);
    }

    private void OnPopoverClosed(object sender, RoutedEventArgs e)
    {
        IsDropDownOpen = false;
    }

    private void FocusSelectedItem()
    {
        int selectedIndex = SelectedIndex;
        // The bounds check covers SelectedIndex -1, when nothing is selected, and any index past
        // the menu's item count.
        PopoverMenuItem? selectedMenuItem = selectedIndex >= 0 && selectedIndex < _popoverMenu.Items.Count
            ? GetMenuItem(_popoverMenu.ItemContainerGenerator.ContainerFromIndex(selectedIndex))
            : null;

        // Adjacent arrow navigation can select a container that is virtualized out of view.
        PopoverMenuItem? targetMenuItem = IsFocusable(selectedMenuItem) ? selectedMenuItem : GetFocusableMenuItems().FirstOrDefault();
        targetMenuItem?.Focus();
    }

    private void OnPopoverPreviewKeyDown(object sender, KeyEventArgs e)
    {
        switch (e.Key)
        {
            case Key.Down:
            case Key.Up:
                e.Handled = true;
                MoveFocusBetweenMenuItems(e.Key == Key.Down ? 1 : -1);
                break;
            case Key.Enter:
            case Key.Space:
                // Enter and Space select the menu item that currently has keyboard focus. The key
                // is not marked handled.
                SelectFromMenuElement(Keyboard.FocusedElement);
                break;
            case Key.Tab:
                e.Handled = true;
                CloseDropDown();
                Focus();
                // After closing the popover and returning focus to the Select, Shift+Tab moves
                // focus backwards and plain Tab moves it forwards.
                FocusNavigationDirection direction = Keyboard.Modifiers.HasFlag(ModifierKeys.Shift)
                    ? FocusNavigationDirection.Previous
                    : FocusNavigationDirection.Next;
                MoveFocus(new TraversalRequest(direction));
                break;
        }
    }

    private void MoveFocusBetweenMenuItems(int step)
    {
        List<PopoverMenuItem> menuItems = GetFocusableMenuItems();

        if (menuItems.Count == 0)
        {
            return;
        }

        int currentIndex = menuItems.FindIndex(menuItem => menuItem.IsKeyboardFocusWithin);
        // With no focused item, Down starts at the first item and Up at the last. Otherwise the
        // index wraps: with 3 items, index 0 and step -1 give (0 - 1 + 3) % 3 = 2.
        int nextIndex = currentIndex < 0
            ? step > 0 ? 0 : menuItems.Count - 1
            : (currentIndex + step + menuItems.Count) % menuItems.Count;

        menuItems[nextIndex].Focus();
    }

    // Virtualized menu items do not necessarily have containers.
    private List<PopoverMenuItem> GetFocusableMenuItems()
    {
        List<PopoverMenuItem> menuItems = new(_popoverMenu.Items.Count);

        for (int index = 0; index < _popoverMenu.Items.Count; index++)
        {
            PopoverMenuItem? menuItem = GetMenuItem(_popoverMenu.ItemContainerGenerator.ContainerFromIndex(index));

            if (IsFocusable(menuItem))
            {
                menuItems.Add(menuItem);
            }
        }

        return menuItems;
    }

    private static bool IsFocusable([NotNullWhen(true)] PopoverMenuItem? menuItem)
    {
        // Items that are disabled, not visible or not focusable are left out of keyboard focus
        // movement.
        return menuItem is { IsEnabled: true, IsVisible: true, Focusable: true };
    }

    private static PopoverMenuItem? GetMenuItem(DependencyObject? container)
    {
        // Returns the container's first visual child only when it is a PopoverMenuItem. A
        // container with no visual children gives null.
        if (container == null || VisualTreeHelper.GetChildrenCount(container) <= 0)
        {
            return null;
        }

        return VisualTreeHelper.GetChild(container, 0) as PopoverMenuItem;
    }

    private void OnIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        if (e.NewValue is false)
        {
            CloseDropDown();
        }
    }

    private static void OnIsDropDownOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        Select select = (Select)d;

        // A close while the Select itself holds keyboard focus raises no collapse notification.
        if (e.NewValue is false && select.IsKeyboardFocused)
        {
            return;
        }

        if (UIElementAutomationPeer.FromElement(select) is SelectAutomationPeer peer)
        {
            peer.RaiseExpandCollapseChanged((bool)e.OldValue, (bool)e.NewValue);
        }
    }

    private static object CornerRadiusCoerceValueCallback(DependencyObject d, object? baseValue)
    {
        // Cap the corner radius when capping is enabled and the provided value is out of range.
        if (d.GetIsCornerRadiusCapped()
            && baseValue is CornerRadius tempCornerRadius
            && !d.IsCornerRadiusWithinRange(tempCornerRadius))
        {
            return d.CapCornerRadius(tempCornerRadius);
        }

        return baseValue;
    }
}
