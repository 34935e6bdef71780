/*
 * Hosts two selectable menu lists, a main menu and a footer menu, taken from the control template
 * by part name. Selecting an item in either list clears the other list's selection, so at most one
 * item across both lists stays selected. The selected item is then passed to
 * MenuItemSelectedCommand. The dependency properties hold the menu sources, item template and
 * style, panel margin, header content and active item for the template to bind to. Selection
 * handling only starts once OnApplyTemplate has found the parts and attached weak SelectionChanged
 * handlers.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace BrareVan.LorbeRel.Shell.Settings.Controls;

[ExcludeFromCodeCoverage]
internal class NavigationControl : ContentControl
{
    /// <summary>
    /// These part names must match the names in the control template. A missing part, or one of
    /// another type, leaves its field null, and that list gets no selection handler.
    /// </summary>
    private const string MainMenuListBoxKey = "PART_MainMenuListBox";
    private const string FooterMenuListBoxKey = "PART_FooterMenuListBox";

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
            typeof(NavigationControl));

    public static readonly DependencyProperty MenuItemSelectedCommandProperty =
        DependencyProperty.Register(
            nameof(MenuItemSelectedCommand),
            typeof(ICommand),
            typeof(NavigationControl));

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

    public static readonly DependencyProperty ActiveMenuItemProperty =
        DependencyProperty.Register(
            nameof(ActiveMenuItem),
            typeof(object),
            typeof(NavigationControl),
            new PropertyMetadata());

    public static readonly DependencyProperty MenuItemsHeaderContentProperty =
        DependencyProperty.Register(
            nameof(MenuItemsHeaderContent),
            typeof(object),
            typeof(NavigationControl),
            new PropertyMetadata());

    /// <summary>
    /// Each field stays null until OnApplyTemplate runs, and stays null if the template has no
    /// matching SelectableMenuListView part.
    /// </summary>
    private SelectableMenuListView? _mainMenuListBox;
    private SelectableMenuListView? _footerMenuListBox;

    static NavigationControl()
    {
        // Points the default style key at this type so WPF looks up the theme style keyed by
        // NavigationControl, which supplies the template with the two parts.
        DefaultStyleKeyProperty.OverrideMetadata(
            typeof(NavigationControl),
            new FrameworkPropertyMetadata(typeof(NavigationControl)));
    }

    public NavigationControl()
    {
    }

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
        get => (Thickness)GetValue(MenuItemsPanelMarginProperty);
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

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();

        // The as cast turns a part of the wrong type into null instead of throwing.
        _mainMenuListBox = GetTemplateChild(MainMenuListBoxKey) as SelectableMenuListView;
        _footerMenuListBox = GetTemplateChild(FooterMenuListBoxKey) as SelectableMenuListView;

        if (_mainMenuListBox is not null)
        {
            // The weak event manager attaches the handler without the list holding a strong
            // reference to this control.
            WeakEventManager<SelectableMenuListView, SelectionChangedEventArgs>.AddHandler(
                _mainMenuListBox,
                nameof(Selector.SelectionChanged),
                OnMainMenuListBoxSelectionChanged);
        }

        if (_footerMenuListBox is not null)
        {
            WeakEventManager<SelectableMenuListView, SelectionChangedEventArgs>.AddHandler(
                _footerMenuListBox,
                nameof(Selector.SelectionChanged),
                OnFooterMenuListBoxSelectionChanged);
        }
    }

    private void OnMainMenuListBoxSelectionChanged(object? sender, SelectionChangedEventArgs e)
    {
        // Reads the list's current SelectedItem rather than the event args. When the other handler
        // resets this list to -1, the event fires with a null selection and returns here, so the
        // command does not run twice and the two handlers do not loop.
        var currentValue = _mainMenuListBox?.SelectedItem;

        if (currentValue is null)
        {
            return;
        }

        if (_footerMenuListBox is not null)
        {
            // Clearing the footer raises its SelectionChanged, which finds no selected item and
            // returns early.
            _footerMenuListBox.SelectedIndex = -1;
        }

        // The selected data item is the command parameter. If no command is bound, the selection
        // changes without further effect.
        MenuItemSelectedCommand?.Execute(currentValue);
    }

    private void OnFooterMenuListBoxSelectionChanged(object? sender, SelectionChangedEventArgs e)
    {
        // Mirrors the main-menu handler: a null selection caused by the main handler's reset ends
        // here.
        var currentValue = _footerMenuListBox?.SelectedItem;

        if (currentValue is null)
        {
            return;
        }

        if (_mainMenuListBox is not null)
        {
            // Clearing the main list raises its handler, which returns on the null selection.
            _mainMenuListBox.SelectedIndex = -1;
        }

        MenuItemSelectedCommand?.Execute(currentValue);
    }
}
