/*
 * Hosts two selectable menu lists, a main one and a footer one, found by name in the control
 * template, and keeps at most one of them selected at a time. When a user picks an item in either
 * list, the other list's selection is cleared and MenuItemSelectedCommand runs with the picked
 * item. Setting ActiveMenuItem from outside to an object found in neither MainMenuSource nor
 * FooterMenuSource clears both lists. Clearing a list raises its SelectionChanged with no selected
 * item, which the handlers ignore, so only real picks reach the command. Nothing is wired until
 * OnApplyTemplate has run.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace BrareVan.LorbeRel.Shell.Main.Controls;

internal class NavigationControl : ContentControl
{
    /// <summary>
    /// Template part names; a part that is missing or of another type leaves its field null, and
    /// every handler then skips that list.
    /// </summary>
    private const string MainMenuListBoxKey = "PART_MainMenuListBox";
    private const string FooterMenuListBoxKey = "PART_FooterMenuListBox";
    /// <summary>
    /// Set in OnApplyTemplate and null until the template is applied.
    /// </summary>
    private SelectableMenuListView? _mainMenuListBox;
    private SelectableMenuListView? _footerMenuListBox;

    /// <summary>
    /// Of the registered properties, this class's own code reads only the two sources, the command
    /// and ActiveMenuItem; the others are only stored and exposed.
    /// </summary>
    public static readonly DependencyProperty MenuItemsPanelMarginProperty =
        DependencyProperty.Register(
            nameof(MenuItemsPanelMargin),
            typeof(Thickness),
            typeof(NavigationControl),
            new PropertyMetadata());

    public static readonly DependencyProperty MenuItemStyleProperty =
        DependencyProperty.Register(
            nameof(MenuItemStyle),
            typeof(Style),
            typeof(NavigationControl),
            new PropertyMetadata());

    public static readonly DependencyProperty MenuItemTemplateProperty =
        DependencyProperty.Register(
            nameof(MenuItemTemplate),
            typeof(DataTemplate),
            typeof(NavigationControl),
            new PropertyMetadata(null));

    public static readonly DependencyProperty MenuItemSelectedCommandProperty =
        DependencyProperty.Register(
            nameof(MenuItemSelectedCommand),
            typeof(ICommand),
            typeof(NavigationControl),
            new PropertyMetadata(null));

    public static readonly DependencyProperty FooterMenuSourceProperty =
        DependencyProperty.Register(
            nameof(FooterMenuSource),
            typeof(IEnumerable<object>),
            typeof(NavigationControl),
            new PropertyMetadata());

    public static readonly DependencyProperty MainMenuSourceProperty =
        DependencyProperty.Register(
            nameof(MainMenuSource),
            typeof(IEnumerable<object>),
            typeof(NavigationControl),
            new PropertyMetadata());

    /// <summary>
    /// The only property here with a change callback, which may clear the selection of both lists.
    /// </summary>
    public static readonly DependencyProperty ActiveMenuItemProperty =
        DependencyProperty.Register(
            nameof(ActiveMenuItem),
            typeof(object),
            typeof(NavigationControl),
            new PropertyMetadata(OnActiveMenuItemChanged));

    public static readonly DependencyProperty MenuItemsHeaderContentProperty =
        DependencyProperty.Register(
            nameof(MenuItemsHeaderContent),
            typeof(object),
            typeof(NavigationControl),
            new PropertyMetadata());

    public static readonly DependencyProperty FooterHeaderContentProperty =
        DependencyProperty.Register(
            nameof(FooterHeaderContent),
            typeof(object),
            typeof(NavigationControl),
            new PropertyMetadata());

    /// <summary>
    /// Points the default style key at this type so WPF applies the style keyed by
    /// NavigationControl.
    /// </summary>
    static NavigationControl() => DefaultStyleKeyProperty.OverrideMetadata(
            typeof(NavigationControl), new FrameworkPropertyMetadata(typeof(NavigationControl)));

    public IEnumerable<object>? MainMenuSource
    {
        get => (IEnumerable<object>?)GetValue(MainMenuSourceProperty);
        set => SetValue(MainMenuSourceProperty, value);
    }

    public IEnumerable<object>? FooterMenuSource
    {
        get => (IEnumerable<object>?)GetValue(FooterMenuSourceProperty);
        set => SetValue(FooterMenuSourceProperty, value);
    }

    public ICommand? MenuItemSelectedCommand
    {
        get => (ICommand?)GetValue(MenuItemSelectedCommandProperty);
        set => SetValue(MenuItemSelectedCommandProperty, value);
    }

    public DataTemplate? MenuItemTemplate
    {
        get => (DataTemplate?)GetValue(MenuItemTemplateProperty);
        set => SetValue(MenuItemTemplateProperty, value);
    }

    public Style? MenuItemStyle
    {
        get => (Style?)GetValue(MenuItemStyleProperty);
        set => SetValue(MenuItemStyleProperty, value);
    }

    public Thickness MenuItemsPanelMargin
    {
        // The nullable cast with ?? gives an all-zero Thickness if the stored value is null.
        get => (Thickness?)GetValue(MenuItemsPanelMarginProperty) ?? default;
        set => SetValue(MenuItemsPanelMarginProperty, value);
    }

    public object? ActiveMenuItem
    {
        get => GetValue(ActiveMenuItemProperty);
        set => SetValue(ActiveMenuItemProperty, value);
    }

    public object? MenuItemsHeaderContent
    {
        get => GetValue(MenuItemsHeaderContentProperty);
        set => SetValue(MenuItemsHeaderContentProperty, value);
    }

    public object? FooterHeaderContent
    {
        get => GetValue(FooterHeaderContentProperty);
        set => SetValue(FooterHeaderContentProperty, value);
    }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();

        // Looked up again on every template application.
        _mainMenuListBox = GetTemplateChild(MainMenuListBoxKey) as SelectableMenuListView;
        _footerMenuListBox = GetTemplateChild(FooterMenuListBoxKey) as SelectableMenuListView;

        if (_mainMenuListBox is not null)
        {
            // Weak subscription, so the list box does not keep this control alive through the
            // handler.
            WeakEventManager<SelectableMenuListView, SelectionChangedEventArgs>
                    .AddHandler(_mainMenuListBox, nameof(_mainMenuListBox.SelectionChanged), OnMainMenuListBoxSelectionChanged);
        }

        if (_footerMenuListBox is not null)
        {
            WeakEventManager<SelectableMenuListView, SelectionChangedEventArgs>
                 .AddHandler(_footerMenuListBox, nameof(_footerMenuListBox.SelectionChanged), OnFooterMenuListBoxSelectionChanged);
        }
    }

    /// <summary>
    /// Keeps the current list selection when the new active item belongs to either source;
    /// otherwise clears both lists so no menu entry stays highlighted.
    /// </summary>
    private static void OnActiveMenuItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var navigationControl = (NavigationControl)d;

        // Example: an item X that is in neither source clears both lists. If a source is null, ?.
        // yields null, == true is false, and that source counts as not containing X. Contains uses
        // default equality.
        if (navigationControl.MainMenuSource?.Contains(e.NewValue) == true
            || navigationControl.FooterMenuSource?.Contains(e.NewValue) == true)
        {
            return;
        }

        if (navigationControl._mainMenuListBox is not null)
        {
            // Setting -1 raises SelectionChanged with a null SelectedItem, which the selection
            // handlers return on, so no command runs.
            navigationControl._mainMenuListBox.SelectedIndex = -1;
        }

        if (navigationControl._footerMenuListBox is not null)
        {
            navigationControl._footerMenuListBox.SelectedIndex = -1;
        }
    }

    /// <summary>
    /// Turns a pick in the main list into a command call and clears the footer so only one list
    /// shows a selection.
    /// </summary>
    private void OnMainMenuListBoxSelectionChanged(object? sender, SelectionChangedEventArgs e)
    {
        var selectedItem = _mainMenuListBox?.SelectedItem;

        // Null when this list was just cleared, by the footer handler or by
        // OnActiveMenuItemChanged; returning here keeps those clears from running the command.
        if (selectedItem is null)
        {
            return;
        }

        // The footer's own handler then sees a null selection and returns.
        if (_footerMenuListBox is not null)
        {
            _footerMenuListBox.SelectedIndex = -1;
        }

        // The item is read from SelectedItem rather than from e.AddedItems; nothing runs if no
        // command is set.
        MenuItemSelectedCommand?.Execute(selectedItem);
    }

    /// <summary>
    /// Same steps as the main handler, with the roles of the two lists swapped.
    /// </summary>
    private void OnFooterMenuListBoxSelectionChanged(object? sender, SelectionChangedEventArgs e)
    {
        var selectedItem = _footerMenuListBox?.SelectedItem;

        if (selectedItem is null)
        {
            return;
        }

        if (_mainMenuListBox is not null)
        {
            _mainMenuListBox.SelectedIndex = -1;
        }

        MenuItemSelectedCommand?.Execute(selectedItem);
    }
}
