/*
 * A search text box that raises a bubbling SearchClicked event when Enter is pressed in the
 * template's content host. It clears its text and raises ClearClicked when the template's clear
 * button is clicked, and drops keyboard focus on Escape. OnApplyTemplate finds both template parts
 * by name and attaches weak handlers. Each handler is removed before it is added, so applying the
 * template again does not subscribe twice. The corner radius is coerced again on each render size
 * change. When ClearOnUnloaded is set, the text is cleared as the control unloads.
 */
using BrareVan.UI.Aurora.Controls.Controls.Buttons;
using BrareVan.UI.Aurora.Controls.Controls.Input.Accessibility;
using BrareVan.UI.Aurora.Controls.Extensions;
using BrareVan.UI.Aurora.Controls.Shared;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;

namespace BrareVan.UI.Aurora.Controls.Controls.Input;

public class SearchInput : TextBox, ICornerRadius
{
    private const string ClearButtonName = "ClearTextButton";
    private const string TextContainerName = "PART_ContentHost";

    /// <summary>
    /// Set in OnApplyTemplate. It is null when the template has no IconButton named
    /// ClearTextButton, and then both the clear-button handling and the focus check in OnKeyDown do
    /// nothing.
    /// </summary>
    private IconButton _clearButton;

    public SearchInput()
    {
        // The control subscribes to its own Unloaded event, so source and handler share one
        // lifetime and nothing needs detaching.
        Unloaded += OnUnloaded;
    }

    #region Events

    /// <summary>
    /// Kept private. Callers subscribe through the ClearClicked event, whose accessors forward to
    /// AddHandler and RemoveHandler.
    /// </summary>
    private static readonly RoutedEvent ClearClickedEvent = EventManager.RegisterRoutedEvent(
       nameof(ClearClicked), RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(SearchInput));

    private static readonly RoutedEvent SearchClickedEvent = EventManager.RegisterRoutedEvent(
       nameof(SearchClicked), RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(SearchInput));

    public event RoutedEventHandler ClearClicked
    {
        add => AddHandler(ClearClickedEvent, value);
        remove => RemoveHandler(ClearClickedEvent, value);
    }

    public event RoutedEventHandler SearchClicked
    {
        add => AddHandler(SearchClickedEvent, value);
        remove => RemoveHandler(SearchClickedEvent, value);
    }

    #endregion

    #region Properties

    public static readonly DependencyProperty SuggestionProperty =
        DependencyProperty.Register(
            nameof(Suggestion),
            typeof(string),
            typeof(SearchInput),
            new PropertyMetadata(string.Empty));

    public static readonly DependencyProperty ToolTipTextProperty =
        DependencyProperty.Register(
            nameof(ToolTipText),
            typeof(string),
            typeof(SearchInput),
            new PropertyMetadata(default(string)));

    public static readonly DependencyProperty ClearOnUnloadedProperty =
        DependencyProperty.Register(
            nameof(ClearOnUnloaded),
            typeof(bool),
            typeof(SearchInput),
            new PropertyMetadata(false));

    public static readonly DependencyProperty IconStartProperty =
        DependencyProperty.Register(
            nameof(IconStart),
            typeof(bool),
            typeof(SearchInput),
            new PropertyMetadata(true));

    public static readonly DependencyProperty IconEndProperty =
        DependencyProperty.Register(
            nameof(IconEnd),
            typeof(bool),
            typeof(SearchInput),
            new PropertyMetadata(true));

    /// <summary>
    /// The property-changed callback does nothing. The coerce callback does the capping and is run
    /// again from OnRenderSizeChanged.
    /// </summary>
    public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register(
        nameof(CornerRadius),
        typeof(CornerRadius),
        typeof(SearchInput),
        new PropertyMetadata(
            default(CornerRadius),
            (_, _) => { },
            CornerRadiusCoerceValueCallback));

    public CornerRadius CornerRadius
    {
        get => (CornerRadius)GetValue(CornerRadiusProperty);
        set => SetValue(CornerRadiusProperty, value);
    }

    public bool ClearOnUnloaded
    {
        get => (bool)GetValue(ClearOnUnloadedProperty);
        set => SetValue(ClearOnUnloadedProperty, value);
    }

    public bool IconStart
    {
        get => (bool)GetValue(IconStartProperty);
        set => SetValue(IconStartProperty, value);
    }

    public bool IconEnd
    {
        get => (bool)GetValue(IconEndProperty);
        set => SetValue(IconEndProperty, value);
    }

    public string ToolTipText
    {
        get => (string)GetValue(ToolTipTextProperty);
        set => SetValue(ToolTipTextProperty, value);
    }

    public string Suggestion
    {
        get => (string)GetValue(SuggestionProperty);
        set => SetValue(SuggestionProperty, value);
    }

    static SearchInput()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(SearchInput), new FrameworkPropertyMetadata(typeof(SearchInput)));
    }

    #endregion

    /// <summary>
    /// Qualified with the library's Accessibility namespace because WPF's
    /// System.Windows.Automation.Peers, also imported, has a type with the same name.
    /// </summary>
    protected override AutomationPeer OnCreateAutomationPeer()
    {
        return new Accessibility.TextBoxAutomationPeer(this);
    }

    protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
    {
        // Runs CornerRadiusCoerceValueCallback again on the stored base value, so a radius capped
        // at the old size is worked out anew for the new size.
        CoerceValue(CornerRadiusProperty);
        base.OnRenderSizeChanged(sizeInfo);
    }

    private void OnUnloaded(object sender, RoutedEventArgs e)
    {
        if (ClearOnUnloaded)
        {
            Clear();
        }
    }

    public override void OnApplyTemplate()
    {
        // A missing part, or one that is not an IconButton, leaves _clearButton null.
        _clearButton = Template.FindName(ClearButtonName, this) as IconButton;

        if (Template.FindName(TextContainerName, this) is ScrollViewer scrollViewer)
        {
            HandleKeyDown(scrollViewer);
        }

        if (_clearButton is not null)
        {
            // Remove before add, so applying the template again on the same button does not attach
            // OnClearClicked twice.
            WeakEventManager<IconButton, RoutedEventArgs>.RemoveHandler(_clearButton, "Click", OnClearClicked);
            WeakEventManager<IconButton, RoutedEventArgs>.AddHandler(_clearButton, "Click", OnClearClicked);
        }

        base.OnApplyTemplate();
    }

    private void OnClearClicked(object sender, RoutedEventArgs e)
    {
        // The text is cleared before the event is raised, so ClearClicked handlers already see
        // empty text.
        Clear();
        RaiseEvent(new RoutedEventArgs(ClearClickedEvent));
    }

    private void HandleKeyDown(ScrollViewer textBox)
    {
        WeakEventManager<ScrollViewer, KeyEventArgs>.RemoveHandler(textBox, nameof(ScrollViewer.KeyDown), OnKeyDown);
        WeakEventManager<ScrollViewer, KeyEventArgs>.AddHandler(textBox, nameof(ScrollViewer.KeyDown), OnKeyDown);
    }

    private void OnKeyDown(object sender, KeyEventArgs args)
    {
        if (_clearButton?.IsFocused == true)
        {
            // The clear button handles its own Enter key press triggering the Clear() and ClearClicked() above.
            return;
        }

        // Enter only raises SearchClicked. The key event is not marked handled, so other handlers
        // still receive it.
        if (args.Key == Key.Enter)
        {
            RaiseEvent(new RoutedEventArgs(SearchClickedEvent));
        }

        if (args.Key == Key.Escape)
        {
            // Clears keyboard focus for the whole application, not just for this control.
            Keyboard.ClearFocus();
        }
    }

    private static object CornerRadiusCoerceValueCallback(DependencyObject d, object? baseValue)
    {
        // Coerces only when capping is on for this element and the value is out of range.
        // Otherwise the base value passes through unchanged, including a value that is not a
        // CornerRadius.
        if (d.GetIsCornerRadiusCapped()
            && baseValue is CornerRadius tempCornerRadius
            && !d.IsCornerRadiusWithinRange(tempCornerRadius))
        {
            return d.CapCornerRadius(tempCornerRadius);
        }

        return baseValue;
    }
}
