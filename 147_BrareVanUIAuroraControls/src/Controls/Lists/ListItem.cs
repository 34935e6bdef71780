/*
 * Provides a list row with a heading, a sub-heading and left, right and bottom slots that behaves
 * like a button. A left press captures the mouse and sets IsPressed, dragging outside clears it,
 * and a release while still pressed calls OnClick; Space or Enter on the focused item calls
 * OnClick too. OnClick raises the bubbling Click event and then runs the command. IsInteractable
 * false turns this handling off, though base mouse-down and mouse-move handling still runs.
 * Changing Command moves a weak CanExecuteChanged subscription to the new command and refreshes a
 * cached CanExecute that re-coerces IsEnabled when it flips.
 */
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
/// The content of a <see cref="global::BrareVan.UI.Aurora.Controls.Controls.Lists.List"/>
/// </summary>
[ContentProperty(nameof(BottomSlot))]
public class ListItem : ListBoxItem, ICommandSource
{
    public static readonly DependencyProperty HoverBackgroundColorProperty = DependencyProperty.Register(
        nameof(HoverBackgroundColor),
        typeof(Brush),
        typeof(ListItem),
        new PropertyMetadata(Brushes.Transparent));

    public static readonly DependencyProperty PaddingModeProperty = DependencyProperty.Register(
        nameof(PaddingMode),
        typeof(PaddingVariant),
        typeof(ListItem),
        new PropertyMetadata(PaddingVariant.None));

    public static readonly DependencyProperty IsDividerVisibleProperty = DependencyProperty.Register(
        nameof(IsDividerVisible),
        typeof(bool),
        typeof(ListItem),
        new PropertyMetadata(false));

    /// <summary>
    /// Bubbles, so an AccordionListItem that hosts this item as PART_Header receives it.
    /// </summary>
    public static readonly RoutedEvent ClickEvent = EventManager.RegisterRoutedEvent(
        nameof(Click),
        RoutingStrategy.Bubble,
        typeof(RoutedEventHandler),
        typeof(ListItem));

    /// <summary>
    /// The private setter keeps IsPressed read-only from outside. It is set during a mouse press
    /// while the pointer is over the item and cleared on release, on capture loss, or when the
    /// pointer is dragged out.
    /// </summary>
    public static readonly DependencyProperty IsPressedProperty = DependencyProperty.Register(
        nameof(IsPressed),
        typeof(bool),
        typeof(ListItem),
        new PropertyMetadata(false));

    /// <summary>
    /// Defaults to true. When false, the input overrides below return early, so mouse and keyboard
    /// produce no press state, no Click and no command.
    /// </summary>
    public static readonly DependencyProperty IsInteractableProperty = DependencyProperty.Register(
        nameof(IsInteractable),
        typeof(bool),
        typeof(ListItem),
        new PropertyMetadata(true));

    public static readonly DependencyProperty CommandProperty =
        DependencyProperty.Register(nameof(Command), typeof(ICommand), typeof(ListItem),
            new FrameworkPropertyMetadata((ICommand)null, OnCommandChanged));

    /// <summary>
    /// The change callback re-evaluates CanExecute, because a command's answer can depend on its
    /// parameter.
    /// </summary>
    public static readonly DependencyProperty CommandParameterProperty =
        DependencyProperty.Register(
            nameof(CommandParameter),
            typeof(object),
            typeof(ListItem),
            new FrameworkPropertyMetadata(null, OnCommandParameterChanged));

    public static readonly DependencyProperty CommandTargetProperty =
        DependencyProperty.Register(nameof(CommandTarget), typeof(IInputElement), typeof(ListItem),
            new FrameworkPropertyMetadata((IInputElement)null));

    public static readonly DependencyProperty HeadingProperty = DependencyProperty.Register(
        nameof(Heading),
        typeof(string),
        typeof(ListItem),
        new PropertyMetadata(string.Empty));

    public static readonly DependencyProperty HeadingColorProperty = DependencyProperty.Register(
        nameof(HeadingColor),
        typeof(Brush),
        typeof(ListItem),
        new PropertyMetadata(null));

    public static readonly DependencyProperty HasHeadingProperty = DependencyProperty.Register(
        nameof(HasHeading),
        typeof(bool),
        typeof(ListItem),
        new PropertyMetadata(true));

    public static readonly DependencyProperty SubHeadingProperty = DependencyProperty.Register(
        nameof(SubHeading),
        typeof(string),
        typeof(ListItem),
        new PropertyMetadata(string.Empty));

    public static readonly DependencyProperty SubHeadingColorProperty = DependencyProperty.Register(
        nameof(SubHeadingColor),
        typeof(Brush),
        typeof(ListItem),
        new PropertyMetadata(null));

    public static readonly DependencyProperty LeftSlotProperty = DependencyProperty.Register(
        nameof(LeftSlot),
        typeof(object),
        typeof(ListItem),
        new PropertyMetadata(null));

    public static readonly DependencyProperty BottomSlotProperty = DependencyProperty.Register(
        nameof(BottomSlot),
        typeof(object),
        typeof(ListItem),
        new PropertyMetadata(null));

    public static readonly DependencyProperty RightSlotProperty = DependencyProperty.Register(
        nameof(RightSlot),
        typeof(object),
        typeof(ListItem),
        new PropertyMetadata(null));

    /// <summary>
    /// Cached command availability, false until a non-null command is set and reports that it can
    /// execute.
    /// </summary>
    private bool _canExecute;

    /// <summary>
    /// Gets or sets whether the list item can be interacted with
    /// </summary>
    public bool IsInteractable
    {
        get => (bool)GetValue(IsInteractableProperty);
        set => SetValue(IsInteractableProperty, value);
    }

    public string Heading
    {
        get => (string)GetValue(HeadingProperty);
        set => SetValue(HeadingProperty, value);
    }

    public Brush HeadingColor
    {
        get => (Brush)GetValue(HeadingColorProperty);
        set => SetValue(HeadingColorProperty, value);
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

    public Brush SubHeadingColor
    {
        get => (Brush)GetValue(SubHeadingColorProperty);
        set => SetValue(SubHeadingColorProperty, value);
    }

    public object LeftSlot
    {
        get => GetValue(LeftSlotProperty);
        set => SetValue(LeftSlotProperty, value);
    }

    public object BottomSlot
    {
        get => GetValue(BottomSlotProperty);
        set => SetValue(BottomSlotProperty, value);
    }

    public object RightSlot
    {
        get => GetValue(RightSlotProperty);
        set => SetValue(RightSlotProperty, value);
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

    /// <summary>
    /// The setter ignores assignments that keep the same value, so IsEnabled is re-coerced only
    /// when the cached answer flips. Example: the command raises CanExecuteChanged and now returns
    /// true, so the value goes from false to true and the coercion runs once.
    /// </summary>
    private bool CanExecute
    {
        get => _canExecute;
        set
        {
            if (value == CanExecute)
            {
                return;
            }

            _canExecute = value;
            CoerceValue(IsEnabledProperty);
        }
    }

    static ListItem()
    {
        DefaultStyleKeyProperty.OverrideMetadata(
            typeof(ListItem),
            new FrameworkPropertyMetadata(typeof(ListItem)));
    }

    /// <summary>
    /// OnMouseLeftButtonUp reads IsPressed before it releases capture, so a press whose capture was
    /// taken away produces no click. The OriginalSource check ignores capture that a child loses.
    /// </summary>
    protected override void OnLostMouseCapture(MouseEventArgs e)
    {
        base.OnLostMouseCapture(e);
        if (IsInteractable is false)
        {
            return;
        }

        if (e.OriginalSource == this)
        {
            IsPressed = false;
        }
    }

    protected override AutomationPeer OnCreateAutomationPeer()
    {
        return new ListItemWrapperAutomationPeer(this);
    }

    /// <summary>
    /// Copies Content into BottomSlot before base handling. Content set in code, or a data item put
    /// into this container by the List, therefore ends up in the same slot as XAML child content.
    /// Example: a string item in a List whose ContainerType is ListItem becomes both Content and
    /// BottomSlot. The copy is one-way, so setting BottomSlot leaves Content alone.
    /// </summary>
    protected override void OnContentChanged(object oldContent, object newContent)
    {
        BottomSlot = newContent;
        base.OnContentChanged(oldContent, newContent);
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
        base.OnMouseMove(e);
        if (IsInteractable is false)
        {
            return;
        }

        // Acts only while this item holds capture from its own press. Dragging off the item clears
        // IsPressed and dragging back sets it again.
        if (IsMouseCaptured && Mouse.PrimaryDevice.LeftButton == MouseButtonState.Pressed)
        {
            UpdateIsPressed();
            e.Handled = true;
        }
    }

    protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
    {
        base.OnMouseLeftButtonDown(e);
        if (IsInteractable is false)
        {
            return;
        }

        // Capture makes the button-up event arrive here even when the pointer is released outside
        // the item. If capture fails, IsPressed stays false and the later release produces no
        // click.
        if (e.ButtonState is MouseButtonState.Pressed)
        {
            CaptureMouse();
            if (IsMouseCaptured)
            {
                if (e.ButtonState is MouseButtonState.Pressed)
                {
                    if (!IsPressed)
                    {
                        IsPressed = true;
                    }
                }
                else
                {
                    ReleaseMouseCapture();
                }
            }
        }
    }

    protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
    {
        if (IsInteractable is false)
        {
            return;
        }

        e.Handled = true;

        // Read before ReleaseMouseCapture, because releasing raises LostMouseCapture, which clears
        // IsPressed; reading it afterwards would always give false. Example: press, drag out,
        // release gives wasPressed false and no click; press and release inside gives true, so
        // OnClick runs and IsPressed is reset.
        var wasPressed = IsPressed;
        if (IsMouseCaptured)
        {
            ReleaseMouseCapture();
        }

        if (wasPressed)
        {
            OnClick();
            IsPressed = false;
        }

        base.OnMouseLeftButtonUp(e);
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
        if (IsInteractable is false)
        {
            return;
        }

        // Focus must be on the item itself, not a control in a slot. Auto-repeat is not filtered,
        // so holding Enter calls OnClick once per repeated key-down.
        if ((e.Key == Key.Space || e.Key == Key.Enter) && Keyboard.FocusedElement == this)
        {
            OnClick();
        }
    }

    /// <summary>
    /// Click is raised before the command runs, so a hosting AccordionListItem's header handler
    /// runs first; it toggles only when Command is null.
    /// </summary>
    internal void OnClick()
    {
        RaiseEvent(new RoutedEventArgs(ClickEvent, this));
        this.ExecuteCommandSource();
    }

    private void UpdateIsPressed()
    {
        var position = Mouse.PrimaryDevice.GetPosition(this);
        if (this.IsPointInsideElementScope(position))
        {
            if (!IsPressed)
            {
                IsPressed = true;
            }
        }
        else if (IsPressed)
        {
            IsPressed = false;
        }
    }

    private static void OnCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        ((ListItem)d).OnCommandChanged((ICommand)e.OldValue, (ICommand)e.NewValue);
    }

    /// <summary>
    /// A null old or new value skips that side, so clearing Command only unhooks.
    /// </summary>
    private void OnCommandChanged(ICommand oldCommand, ICommand newCommand)
    {
        if (oldCommand != null)
        {
            UnhookCommand(oldCommand);
        }

        if (newCommand != null)
        {
            HookCommand(newCommand);
        }
    }

    /// <summary>
    /// Command already holds the new value when this runs, so the update evaluates the replacement
    /// (false if it is null); HookCommand then evaluates it again.
    /// </summary>
    private void UnhookCommand(ICommand command)
    {
        CanExecuteChangedEventManager.RemoveHandler(command, OnCanExecuteChanged);
        UpdateCanExecute();
    }

    private static void OnCommandParameterChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        ((ListItem)d).UpdateCanExecute();
    }

    private void HookCommand(ICommand command)
    {
        CanExecuteChangedEventManager.AddHandler(command, OnCanExecuteChanged);
        UpdateCanExecute();
    }

    private void OnCanExecuteChanged(object sender, System.EventArgs e)
    {
        UpdateCanExecute();
    }

    private void UpdateCanExecute()
    {
        // A null Command gives false without calling the extension; otherwise
        // CanExecuteCommandSource's answer is stored through the CanExecute setter.
        CanExecute = Command != null && this.CanExecuteCommandSource();
    }
}
