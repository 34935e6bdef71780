/*
 * Hosts a main and a footer OldSelectableMenuListView, taken from the control template by name,
 * and keeps at most one of them selected. A pick in either list clears the other list and passes
 * the picked item to MenuItemSelectedCommand. ActiveMenuItem is stored with no change callback, so
 * setting it does not alter either list's selection. Until OnApplyTemplate has run, or when a part
 * is absent, no handler is attached for that list.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace BrareVan.LorbeRel.Shell.Main.Controls;

internal class OldNavigationControl : ContentControl
{
    /// <summary>
    /// Template part names; a part that is missing or not an OldSelectableMenuListView leaves its
    /// field null and the handlers skip it.
    /// </summary>
    private const string MainMenuListBoxKey = "PART_MainMenuListBox";
    private const string FooterMenuListBoxKey = "PART_FooterMenuListBox";
    /// <summary>
    /// Set in OnApplyTemplate and null until the template is applied.
    /// </summary>
    private OldSelectableMenuListView? _mainMenuListBox;
    private OldSelectableMenuListView? _footerMenuListBox;

    /// <summary>
    /// Only the two sources and the command are read by this class's own code; the remaining
    /// properties are only stored and exposed.
    /// </summary>
    public static readonly DependencyProperty MenuItemsPanelMarginProperty =
        DependencyProperty.Register(
            nameof(MenuItemsPanelMargin),
            typeof(Thickness),
            typeof(OldNavigationControl),
            new PropertyMetadata());

    public static readonly DependencyProperty MenuItemStyleProperty =
        DependencyProperty.Register(
            nameof(MenuItemStyle),
            typeof(Style),
            typeof(OldNavigationControl),
            new PropertyMetadata());

    public static readonly DependencyProperty MenuItemTemplateProperty =
        DependencyProperty.Register(
            nameof(MenuItemTemplate),
            typeof(DataTemplate),
            typeof(OldNavigationControl),
            new PropertyMetadata(null));

    public static readonly DependencyProperty MenuItemSelectedCommandProperty =
        DependencyProperty.Register(
            nameof(MenuItemSelectedCommand),
            typeof(ICommand),
            typeof(OldNavigationControl),
            new PropertyMetadata(null));

    public static readonly DependencyProperty FooterMenuSourceProperty =
        DependencyProperty.Register(
            nameof(FooterMenuSource),
            typeof(IEnumerable<object>),
            typeof(OldNavigationControl),
            new PropertyMetadata());

    public static readonly DependencyProperty MainMenuSourceProperty =
        DependencyProperty.Register(
            nameof(MainMenuSource),
            typeof(IEnumerable<object>),
            typeof(OldNavigationControl),
            new PropertyMetadata());

    /// <summary>
    /// Registered without a change callback, so its value is only stored.
    /// </summary>
    public static readonly DependencyProperty ActiveMenuItemProperty =
        DependencyProperty.Register(
            nameof(ActiveMenuItem),
            typeof(object),
            typeof(OldNavigationControl),
            new PropertyMetadata());

    public static readonly DependencyProperty MenuItemsHeaderContentProperty =
        DependencyProperty.Register(
            nameof(MenuItemsHeaderContent),
            typeof(object),
            typeof(OldNavigationControl),
            new PropertyMetadata());

    /// <summary>
    /// Points the default style key at this type so WPF applies the style keyed by
    /// OldNavigationControl.
    /// </summary>
    static OldNavigationControl() => DefaultStyleKeyProperty.OverrideMetadata(
            typeof(OldNavigationControl), new FrameworkPropertyMetadata(typeof(OldNavigationControl)));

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

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();

        // Looked up again on every template application.
        _mainMenuListBox = GetTemplateChild(MainMenuListBoxKey) as OldSelectableMenuListView;
        _footerMenuListBox = GetTemplateChild(FooterMenuListBoxKey) as OldSelectableMenuListView;

        if (_mainMenuListBox is not null)
        {
            // Weak subscription, so the list does not keep this control alive through the handler.
            WeakEventManager<OldSelectableMenuListView, SelectionChangedEventArgs>
                    .AddHandler(_mainMenuListBox, nameof(_mainMenuListBox.SelectionChanged), OnMainMenuListBoxSelectionChanged);
        }

        if (_footerMenuListBox is not null)
        {
            WeakEventManager<OldSelectableMenuListView, SelectionChangedEventArgs>
                 .AddHandler(_footerMenuListBox, nameof(_footerMenuListBox.SelectionChanged), OnFooterMenuListBoxSelectionChanged);
        }
    }

    /// <summary>
    /// Turns a pick in the main list into a command call after clearing the footer list.
    /// </summary>
    private void OnMainMenuListBoxSelectionChanged(object? sender, SelectionChangedEventArgs e)
    {
        var selectedItem = _mainMenuListBox?.SelectedItem;

        // Null right after this list was cleared by the footer handler; returning keeps that clear
        // from running the command a second time.
        if (selectedItem is null)
        {
            return;
        }

        if (_footerMenuListBox is not null)
        {
            // The footer handler then sees a null selection and returns early.
            _footerMenuListBox.SelectedIndex = -1;
        }

        // The item is read from SelectedItem; nothing runs if no command is set.
        MenuItemSelectedCommand?.Execute(selectedItem);
    }

    /// <summary>
    /// Same steps as the main handler with the two lists swapped.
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
