/*
 * Provides an expandable list row that shows or hides extra content and can also raise a Click
 * routed event and run an ICommand. The item's own input paths change expansion only through
 * ToggleIsExpanded, and the IsExpanded change callback then raises the bubbling IsExpandedChanged
 * event. Space or Enter on the focused item calls OnClick, which toggles, raises Click and runs
 * the command. Clicks on the template parts PART_Header and IconButton only toggle, and a header
 * with its own Command does not toggle at all. XAML child content lands in SlotExpandedItems
 * through the ContentProperty attribute.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using BrareVan.UI.Aurora.Controls.Controls.Lists.Accessibility;
using BrareVan.UI.Aurora.Controls.Extensions;
using BrareVan.UI.Aurora.Controls.Shared;

namespace BrareVan.UI.Aurora.Controls.Controls.Lists;

/// <summary>
/// A container for Accordion style <see cref="List"/>
/// </summary>
[ContentProperty(nameof(SlotExpandedItems))]
public class AccordionListItem : ListBoxItem, ICommandSource, IVersionedControl
{
    public static readonly DependencyProperty HoverBackgroundColorProperty = DependencyProperty.Register(
        nameof(HoverBackgroundColor),
        typeof(Brush),
        typeof(AccordionListItem),
        new PropertyMetadata(Brushes.Transparent));

    public static readonly DependencyProperty PaddingModeProperty = DependencyProperty.Register(
        nameof(PaddingMode),
        typeof(PaddingVariant),
        typeof(AccordionListItem),
        new PropertyMetadata(PaddingVariant.None));

    public static readonly DependencyProperty IsDividerVisibleProperty = DependencyProperty.Register(
        nameof(IsDividerVisible),
        typeof(bool),
        typeof(AccordionListItem),
        new PropertyMetadata(false));

    /// <summary>
    /// Starts collapsed. Any change, whether from a binding, a setter or ToggleIsExpanded, runs
    /// OnIsExpandedChanged. WPF skips the callback when the value does not change, so setting true
    /// on an item that is already expanded raises nothing.
    /// </summary>
    public static readonly DependencyProperty IsExpandedProperty = DependencyProperty.Register(
        nameof(IsExpanded),
        typeof(bool),
        typeof(AccordionListItem),
        new PropertyMetadata(false, OnIsExpandedChanged));

    /// <summary>
    /// Bubbles, so one handler on any ancestor can watch the expansion of every item below it; the
    /// args carry the old and new bool values.
    /// </summary>
    public static readonly RoutedEvent IsExpandedChangedEvent = EventManager.RegisterRoutedEvent(
        nameof(IsExpandedChanged),
        RoutingStrategy.Bubble,
        typeof(RoutedPropertyChangedEventHandler<bool>),
        typeof(AccordionListItem));

    public static readonly DependencyProperty SlotExpandedItemsProperty = DependencyProperty.Register(
        nameof(SlotExpandedItems),
        typeof(object),
        typeof(AccordionListItem),
        new PropertyMetadata(null));

    /// <summary>
    /// Within this class it is raised only from OnClick, so header and icon-button clicks toggle
    /// expansion without raising it.
    /// </summary>
    public static readonly RoutedEvent ClickEvent = EventManager.RegisterRoutedEvent(
        nameof(Click),
        RoutingStrategy.Bubble,
        typeof(RoutedEventHandler),
        typeof(AccordionListItem));

    public static readonly DependencyProperty IsPressedProperty = DependencyProperty.Register(
        nameof(IsPressed),
        typeof(bool),
        typeof(AccordionListItem),
        new PropertyMetadata(false));

    public static readonly DependencyProperty ExpandedItemPaddingHorizontalProperty =
    DependencyProperty.Register(
        nameof(ExpandedItemPaddingHorizontal),
        typeof(PaddingVariant),
        typeof(AccordionListItem),
        new PropertyMetadata(PaddingVariant.None));

    /// <summary>
    /// Unlike ListItem.Command, this property has no change callback, so this class does not track
    /// CanExecuteChanged; the command is used only when OnClick calls ExecuteCommandSource.
    /// </summary>
    public static readonly DependencyProperty CommandProperty =
        DependencyProperty.Register(nameof(Command), typeof(ICommand), typeof(AccordionListItem),
            new FrameworkPropertyMetadata((ICommand)null));

    public static readonly DependencyProperty CommandParameterProperty =
        DependencyProperty.Register(nameof(CommandParameter), typeof(object), typeof(AccordionListItem),
            new FrameworkPropertyMetadata((object)null));

    public static readonly DependencyProperty CommandTargetProperty =
        DependencyProperty.Register(nameof(CommandTarget), typeof(IInputElement), typeof(AccordionListItem),
            new FrameworkPropertyMetadata((IInputElement)null));

    public static readonly DependencyProperty HeadingProperty = DependencyProperty.Register(
        nameof(Heading),
        typeof(string),
        typeof(AccordionListItem),
        new PropertyMetadata(string.Empty));

    public static readonly DependencyProperty HasHeadingProperty = DependencyProperty.Register(
        nameof(HasHeading),
        typeof(bool),
        typeof(AccordionListItem),
        new PropertyMetadata(true));

    public static readonly DependencyProperty SubHeadingProperty = DependencyProperty.Register(
        nameof(SubHeading),
        typeof(string),
        typeof(AccordionListItem),
        new PropertyMetadata(string.Empty));

    public static readonly DependencyProperty HasSubHeadingProperty =
        DependencyProperty.Register(
            nameof(HasSubHeading),
            typeof(bool),
            typeof(AccordionListItem),
            new PropertyMetadata(true));

    public static readonly DependencyProperty SlotStartProperty = DependencyProperty.Register(
        nameof(SlotStart),
        typeof(object),
        typeof(AccordionListItem),
        new PropertyMetadata(null));

    public static readonly DependencyProperty SlotMiddleProperty = DependencyProperty.Register(
        nameof(SlotMiddle),
        typeof(object),
        typeof(AccordionListItem),
        new PropertyMetadata(null));

    public Version Version => new(1, 2);

    /// <summary>
    /// Target of XAML child content, per the ContentProperty attribute on the class; null until
    /// set.
    /// </summary>
    public object SlotExpandedItems
    {
        get => GetValue(SlotExpandedItemsProperty);
        set => SetValue(SlotExpandedItemsProperty, value);
    }

    public bool IsExpanded
    {
        get => (bool)GetValue(IsExpandedProperty);
        set => SetValue(IsExpandedProperty, value);
    }

    public string Heading
    {
        get => (string)GetValue(HeadingProperty);
        set => SetValue(HeadingProperty, value);
    }

    public bool HasHeading
    {
        get => (bool)GetValue(HasHeadingProperty);
        set => SetValue(HasHeadingProperty, value);
    }

    public string SubHeading
    {
        get => (string)GetValue(SubHeadingProperty);
        set => SetValue(SubHeadingProperty, value);
    }

    public bool HasSubHeading
    {
        get => (bool)GetValue(HasSubHeadingProperty);
        set => SetValue(HasSubHeadingProperty, value);
    }

    public object SlotStart
    {
        get => GetValue(SlotStartProperty);
        set => SetValue(SlotStartProperty, value);
    }

    public object SlotMiddle
    {
        get => GetValue(SlotMiddleProperty);
        set => SetValue(SlotMiddleProperty, value);
    }

    public Brush HoverBackgroundColor
    {
        get => (Brush)GetValue(HoverBackgroundColorProperty);
        set => SetValue(HoverBackgroundColorProperty, value);
    }

    public PaddingVariant PaddingMode
    {
        get => (PaddingVariant)GetValue(PaddingModeProperty);
        set => SetValue(PaddingModeProperty, value);
    }

    public PaddingVariant ExpandedItemPaddingHorizontal
    {
        get => (PaddingVariant)GetValue(ExpandedItemPaddingHorizontalProperty);
        set => SetValue(ExpandedItemPaddingHorizontalProperty, value);
    }

    public bool IsDividerVisible
    {
        get => (bool)GetValue(IsDividerVisibleProperty);
        set => SetValue(IsDividerVisibleProperty, value);
    }

    public bool IsPressed
    {
        get => (bool)GetValue(IsPressedProperty);
        private set => SetValue(IsPressedProperty, value);
    }

    public event RoutedEventHandler Click
    {
        add => AddHandler(ClickEvent, value);
        remove => RemoveHandler(ClickEvent, value);
    }

    public event RoutedPropertyChangedEventHandler<bool> IsExpandedChanged
    {
        add => AddHandler(IsExpandedChangedEvent, value);
        remove => RemoveHandler(IsExpandedChangedEvent, value);
    }

    [Bindable(true)]
    [Category("Action")]
    [Localizability(LocalizationCategory.NeverLocalize)]
    public ICommand Command
    {
        get => (ICommand)GetValue(CommandProperty);
        set => SetValue(CommandProperty, value);
    }

    [Bindable(true)]
    [Category("Action")]
    [Localizability(LocalizationCategory.NeverLocalize)]
    public object CommandParameter
    {
        get => GetValue(CommandParameterProperty);
        set => SetValue(CommandParameterProperty, value);
    }

    [Bindable(true)]
    [Category("Action")]
    public IInputElement CommandTarget
    {
        get => (IInputElement)GetValue(CommandTargetProperty);
        set => SetValue(CommandTargetProperty, value);
    }

    static AccordionListItem()
    {
        // Points default style lookup at a style keyed by this type, so the theme's template for
        // this control is used instead of the inherited ListBoxItem one.
        DefaultStyleKeyProperty.OverrideMetadata(
            typeof(AccordionListItem),
            new FrameworkPropertyMetadata(typeof(AccordionListItem)));
    }

    /// <inheritdoc />
    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();

        // Parts are looked up by name each time a template is applied. A missing part yields null,
        // and its hookup is then skipped.
        var iconButton = Template.FindName("IconButton", this);

        // PART_Header drives expansion only if it is a ListItem; any other element with that name
        // is ignored.
        if (Template.FindName("PART_Header", this) is FrameworkElement listItemHeader
            && listItemHeader as ListItem is { } listItem)
        {
            // nameof(Click) is just the string "Click", matched against the source's own Click
            // event. WeakEventManager keeps the subscription from holding this item strongly
            // through the template part.
            WeakEventManager<ListItem, RoutedEventArgs>.AddHandler(listItem, nameof(Click), OnToggleInvokeFromHeader);
        }

        if (iconButton is Button button)
        {
            WeakEventManager<Button, RoutedEventArgs>.AddHandler(button, nameof(Click), OnToggleInvokeFromButton);
        }
    }

    /// <inheritdoc />
    protected override AutomationPeer OnCreateAutomationPeer()
    {
        return new AccordionListItemAutomationPeer(this);
    }

    /// <summary>
    /// Turns the property change into a routed event. Example: ToggleIsExpanded on a collapsed item
    /// moves false to true and raises IsExpandedChanged with OldValue false and NewValue true.
    /// </summary>
    private static void OnIsExpandedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is AccordionListItem accordionListItem)
        {
            accordionListItem.RaiseEvent(new RoutedPropertyChangedEventArgs<bool>(
                (bool)e.OldValue,
                (bool)e.NewValue,
                IsExpandedChangedEvent));
        }
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
        // Fires only when the item itself has keyboard focus, not a control inside its slots.
        // Auto-repeat is ignored, so holding Space toggles once instead of flipping open and
        // closed.
        if ((e.Key == Key.Space || e.Key == Key.Enter) && !e.IsRepeat && Keyboard.FocusedElement == this)
        {
            OnClick();
        }
    }

    /// <summary>
    /// Order matters here. SetCurrentValue runs the change callback synchronously, so
    /// IsExpandedChanged is raised before Click, and both Click handlers and the command already
    /// see the new IsExpanded value.
    /// </summary>
    internal void OnClick()
    {
        ToggleIsExpanded();
        RaiseEvent(new RoutedEventArgs(ClickEvent, this));
        this.ExecuteCommandSource();
    }

    private void OnToggleInvokeFromHeader(object sender, RoutedEventArgs e)
    {
        // A header ListItem with a Command runs that command from its own OnClick, and the
        // accordion stays as it is. A header with no command acts as the expand toggle.
        if (sender is ListItem { Command: null })
        {
            ToggleIsExpanded();
        }
    }

    /// <summary>
    /// The icon button always toggles, whatever Command the header or this item has, and it does
    /// not raise Click or run Command.
    /// </summary>
    private void OnToggleInvokeFromButton(object sender, RoutedEventArgs e)
    {
        ToggleIsExpanded();
    }

    private void ToggleIsExpanded()
    {
        // SetCurrentValue changes the effective value without replacing a binding or style setter
        // on IsExpanded, so a two-way binding stays in place and its source receives the toggled
        // value.
        SetCurrentValue(IsExpandedProperty, !IsExpanded);
    }
}
