using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using BrareVan.UI.Aurora.Controls.Controls.Icons;
using BrareVan.UI.Aurora.Controls.Controls.Layout.Accessibility;
using BrareVan.UI.Aurora.Controls.Extensions;
using BrareVan.UI.Aurora.Controls.Shared;

namespace BrareVan.UI.Aurora.Controls.Controls.Layout;

/// <summary>
/// Represents a selectable item that can be contained in a PopoverMenu.
/// </summary>
[ContentProperty("Slot")]
public class PopoverMenuItem : ListBoxItem, ICornerRadius, ICommandSource, ILoadable, IVersionedControl
{
    /// <summary>
    /// Identifies the <see cref="IconStart"/> property.
    /// </summary>
    public static readonly DependencyProperty IconStartProperty = DependencyProperty.Register(
        nameof(IconStart),
        typeof(Icon),
        typeof(PopoverMenuItem),
        new PropertyMetadata(default(Icon)));

    /// <summary>
    /// This brush has no doc comment; it defaults to Transparent, so there is no visible hover
    /// background unless a style sets one.
    /// </summary>
    public static readonly DependencyProperty HoverBackgroundColorProperty = DependencyProperty.Register(
        nameof(HoverBackgroundColor),
        typeof(Brush),
        typeof(PopoverMenuItem),
        new PropertyMetadata(Brushes.Transparent));

    /// <summary>
    /// Identifies the <see cref="IconEnd"/> property.
    /// </summary>
    public static readonly DependencyProperty IconEndProperty = DependencyProperty.Register(
        nameof(IconEnd),
        typeof(Icon),
        typeof(PopoverMenuItem),
        new PropertyMetadata(default(Icon)));

    /// <summary>
    /// Identifies the <see cref="Slot"/> property.
    /// </summary>
    public static readonly DependencyProperty SlotProperty = DependencyProperty.Register(
        nameof(Slot),
        typeof(object),
        typeof(PopoverMenuItem),
        new PropertyMetadata(default(object)));

    /// <summary>
    /// Identifies the <see cref="HasDot"/> property.
    /// </summary>
    public static readonly DependencyProperty HasDotProperty = DependencyProperty.Register(
        nameof(HasDot),
        typeof(bool),
        typeof(PopoverMenuItem),
        new PropertyMetadata(false));

    /// <summary>
    /// Identifies the <see cref="DotColor"/> property.
    /// </summary>
    public static readonly DependencyProperty DotColorProperty = DependencyProperty.Register(
        nameof(DotColor),
        typeof(Brush),
        typeof(PopoverMenuItem),
        new PropertyMetadata(Brushes.Transparent));

    /// <summary>
    /// Identifies the <see cref="Text"/> property.
    /// </summary>
    public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
        nameof(Text),
        typeof(string),
        typeof(PopoverMenuItem),
        new PropertyMetadata(default(string)));

    /// <summary>
    /// The DependencyProperty for <see cref="CornerRadius" />.
    /// Flags:              Can be used in style rules
    /// RadiusX Default Value:  0d
    /// RadiusY Default Value:  0d
    /// </summary>
    public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register(
        nameof(CornerRadius),
        typeof(CornerRadius),
        typeof(PopoverMenuItem),
        new PropertyMetadata(default(CornerRadius)));

    /// <summary>
    /// Identifies the <see cref="Click"/> routed event.
    /// </summary>
    public static readonly RoutedEvent ClickEvent =
        EventManager.RegisterRoutedEvent(
            "Click", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(PopoverMenuItem));

    /// <summary>
    /// Identifies the <see cref="IsPressed"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty IsPressedProperty = DependencyProperty.Register(
        nameof(IsPressed),
        typeof(bool),
        typeof(PopoverMenuItem),
        new PropertyMetadata(false));

    /// <summary>
    /// Identifies the <see cref="IsLoadingPropertyKey" /> DependencyPropertyKey.
    /// Internal key used to set the read-only <see cref="IsLoading" /> property.
    /// E.g. <c>SetValue(PopoverMenuItem.IsLoadingPropertyKey, true);</c> instead of
    /// <c>SetValue(PopoverMenuItem.IsLoadingProperty, true);</c>.
    /// </summary>
    internal static readonly DependencyPropertyKey IsLoadingPropertyKey
        = DependencyProperty.RegisterReadOnly(
            "IsLoading",
            typeof(bool),
            typeof(PopoverMenuItem),
            new PropertyMetadata(false, OnIsLoadingChanged));

    /// <summary>
    /// Identifies the <see cref="IsLoading"/> DependencyProperty.
    /// </summary>
    /// <remarks>Access this property using <see cref="IsLoadingPropertyKey"/></remarks>
    public static readonly DependencyProperty IsLoadingProperty = (DependencyProperty)IsLoadingPropertyKey
        .DependencyProperty;

    /// <summary>
    /// Command, which should be executed, when clicking on the button.
    /// </summary>
    public static readonly DependencyProperty CommandProperty = DependencyProperty.Register(
        nameof(Command),
        typeof(ICommand),
        typeof(PopoverMenuItem),
        new FrameworkPropertyMetadata(OnCommandChanged));

    /// <summary>
    /// Command parameter.
    /// </summary>
    public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.Register(
        nameof(CommandParameter),
        typeof(object),
        typeof(PopoverMenuItem),
        new FrameworkPropertyMetadata(OnCommandParameterChanged));

    /// <summary>
    /// The UIElement on which to raise the Command, if it's a RoutedCommand.
    /// </summary>
    public static readonly DependencyProperty CommandTargetProperty = DependencyProperty.Register(
        nameof(CommandTarget),
        typeof(IInputElement),
        typeof(PopoverMenuItem),
        new FrameworkPropertyMetadata(default(IInputElement)));

    /// <summary>
    /// If some of new public properties are added then version should be updated.
    /// </summary>
    public Version Version => new Version(1, 2);

    /// <summary>
    /// Initializes static members of the <see cref="PopoverMenuItem" /> class.
    /// </summary>
    static PopoverMenuItem()
    {
        FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(PopoverMenuItem), new FrameworkPropertyMetadata(typeof(PopoverMenuItem)));
    }

    /// <summary>
    /// Gets or sets the background color of a hover state.
    /// </summary>
    public Brush HoverBackgroundColor
    {
        get => (Brush)GetValue(HoverBackgroundColorProperty);
        set => SetValue(HoverBackgroundColorProperty, value);
    }

    /// <summary>
    /// Gets or sets the start <see cref="Icon" />.
    /// </summary>
    public Icon IconStart
    {
        get => (Icon)GetValue(IconStartProperty);
        set => SetValue(IconStartProperty, value);
    }

    /// <summary>
    /// Gets or sets the end <see cref="Icon" />.
    /// </summary>
    public Icon IconEnd
    {
        get => (Icon)GetValue(IconEndProperty);
        set => SetValue(IconEndProperty, value);
    }

    /// <summary>
    /// Gets or sets a slot for a custom UI object to use as the start icon.
    /// </summary>
    public object Slot
    {
        get => GetValue(SlotProperty);
        set => SetValue(SlotProperty, value);
    }

    /// <summary>
    /// Gets or sets a value indicating whether element should show dot indicator.
    /// </summary>
    public bool HasDot
    {
        get => (bool)GetValue(HasDotProperty);
        set => SetValue(HasDotProperty, value);
    }

    /// <summary>
    /// Gets or sets a <see cref="DotColor" /> color.
    /// The color of dot indicator.
    /// </summary>
    public Brush DotColor
    {
        get => (Brush)GetValue(DotColorProperty);
        set => SetValue(DotColorProperty, value);
    }

    /// <summary>
    /// Gets or sets a string for the label.
    /// </summary>
    public string Text
    {
        get => (string)GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }

    /// <summary>
    /// Gets or sets the corner radius of the Border.
    /// </summary>
    public CornerRadius CornerRadius
    {
        get => (CornerRadius)GetValue(CornerRadiusProperty);
        set => SetValue(CornerRadiusProperty, value);
    }

    private bool _canExecute;

    /// <summary>
    /// Value indicating whether command can be executed.
    /// </summary>
    private bool CanExecute
    {
        get { return _canExecute; }
        set
        {
            // This guard avoids coercing IsEnabled again when the value is unchanged.
            if (value == CanExecute)
                return;

            _canExecute = value;
            // IsEnabled is coerced again here so a change in command availability can update it.
            CoerceValue(IsEnabledProperty);
        }
    }

    /// <summary>
    /// Occurs when the <see cref="PopoverMenuItem" /> is pressed and released.
    /// </summary>
    public event RoutedEventHandler Click
    {
        add => AddHandler(ClickEvent, value);
        remove => RemoveHandler(ClickEvent, value);
    }

    /// <summary>
    /// Gets a value indicating whether the <see cref="PopoverMenuItem" /> is pressed.
    /// </summary>
    public bool IsPressed
    {
        get => (bool)GetValue(IsPressedProperty);
        private set => SetValue(IsPressedProperty, value);
    }

    /// <summary>
    /// Gets a value indicating whether this control displays some loading state. Can be set by any control implementation.
    /// </summary>
    public bool IsLoading
    {
        get => (bool)GetValue(IsLoadingProperty);
        private set => SetValue(IsLoadingPropertyKey, value);
    }

    /// <summary>
    /// Gets or sets the command to invoke when this button is pressed.
    /// </summary>
    [Bindable(true)]
    [Category("Action")]
    [Localizability(LocalizationCategory.NeverLocalize)]
    public ICommand Command
    {
        get { return (ICommand)GetValue(CommandProperty); }
        set { SetValue(CommandProperty, value); }
    }

    /// <summary>
    /// Gets or sets the parameter to pass to the CommandProperty property.
    /// </summary>
    [Bindable(true)]
    [Category("Action")]
    [Localizability(LocalizationCategory.NeverLocalize)]
    public object CommandParameter
    {
        get { return GetValue(CommandParameterProperty); }
        set { SetValue(CommandParameterProperty, value); }
    }

    /// <summary>
    /// Gets or sets the target element on which to fire the command.
    /// </summary>
    [Bindable(true)]
    [Category("Action")]
    public IInputElement CommandTarget
    {
        get { return (IInputElement)GetValue(CommandTargetProperty); }
        set { SetValue(CommandTargetProperty, value); }
    }

    /// <summary>
    /// Creates <see cref="AutomationPeer"/> for accessibility.
    /// </summary>
    /// <returns>Instance of <see cref="AutomationPeer"/>.</returns>
    protected override AutomationPeer OnCreateAutomationPeer()
    {
        return new PopoverMenuItemAutomationPeer(this);
    }

    /// <summary>
    /// Reports that the <see cref="PopoverMenuItem" /> component has lost mouse capture.
    /// </summary>
    /// <param name="e">Event data for the event.</param>
    protected override void OnLostMouseCapture(MouseEventArgs e)
    {
        base.OnLostMouseCapture(e);

        // Only capture loss on this item itself clears IsPressed; capture moving between child
        // elements does not.
        if (e.OriginalSource != this)
        {
            return;
        }

        IsPressed = false;
    }

    /// <summary>
    /// Handles any mouse move events that occur while the mouse is over the <see cref="PopoverMenuItem" />.
    /// </summary>
    /// <param name="e">Event data for the event.</param>
    protected override void OnMouseMove(MouseEventArgs e)
    {
        base.OnMouseMove(e);

        // While the button is held, IsPressed follows the pointer, so releasing outside the item
        // does not click.
        if (IsMouseCaptured && Mouse.PrimaryDevice.LeftButton == MouseButtonState.Pressed)
        {
            UpdateIsPressed();

            e.Handled = true;
        }
    }

    /// <summary>
    /// Called when the left mouse button is pressed.
    /// </summary>
    /// <param name="e"> Event data for the event.</param>
    protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
    {
        base.OnMouseLeftButtonDown(e);

        if (e.ButtonState == MouseButtonState.Pressed)
        {
            // The item captures the mouse so the button-up is still received if the pointer
            // leaves, and OnMouseLeftButtonUp can decide whether to click.
            CaptureMouse();

            if (IsMouseCaptured)
            {
                if (e.ButtonState == MouseButtonState.Pressed)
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

    /// <summary>
    /// Handles mouse button up events that occur over the <see cref="PopoverMenuItem" />.
    /// </summary>
    /// <param name="e">Event data for the event.</param>
    protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
    {
        e.Handled = true;

        // IsPressed is read before capture is released, because losing capture sets IsPressed to
        // false through OnLostMouseCapture.
        var pressed = IsPressed;

        if (IsMouseCaptured)
        {
            ReleaseMouseCapture();
        }

        if (pressed)
        {
            // Clicks only when the press began on this item and the pointer was still over it on
            // release.
            OnClick();

            IsPressed = false;
        }

        base.OnMouseLeftButtonUp(e);
    }

    /// <summary>
    /// Handles button down events that occur over the <see cref="PopoverMenuItem" />.
    /// </summary>
    /// <param name="e">Event data for the event.</param>
    protected override void OnKeyDown(KeyEventArgs e)
    {
        // Other keys are not passed to the base class, so ListBoxItem key handling does not run
        // for this item.
        if (e.Key is Key.Space or Key.Enter)
        {
            OnClick();
        }
    }

    /// <summary>
    /// Closes the parent popover menu, raises the <see cref="Click"/> event and executes the command.
    /// </summary>
    private void OnClick()
    {
        // The menu is closed before the Click event and the command run, so handlers that open
        // dialogs do not compete with the open popup.
        PopoverMenu popover = this.FindParent<PopoverMenu>();
        if (popover != null)
        {
            popover.IsOpen = false;
        }

        RaiseEvent(new RoutedEventArgs(ClickEvent, this));
        CommandSourceExtensions.ExecuteCommandSource(this);
    }

    /// <summary>
    /// Updates IsPressed property based on mouse position.
    /// </summary>
    private void UpdateIsPressed()
    {
        Point position = Mouse.PrimaryDevice.GetPosition(this);
        // Leaving the item's area clears IsPressed; coming back sets it again, so dragging back in
        // still clicks.
        if (this.IsPointInsideElementScope(position))
        {
            if (!IsPressed)
            {
                IsPressed = true;
            }
        }
        else
        {
            if (IsPressed)
            {
                IsPressed = false;
            }
        }
    }

    /// <summary>
    /// This method is invoked when the <see cref="PopoverMenuItem.Command"/> property changes.
    /// </summary>
    /// <param name="d">
    /// The <see cref="DependencyObject"/> on which
    /// the property has changed value.
    /// </param>
    /// <param name="e">
    /// Event data that is issued by any event that
    /// tracks changes to the effective value of this property.
    /// </param>
    private static void OnCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        ((PopoverMenuItem)d).OnCommandChanged((ICommand)e.OldValue, (ICommand)e.NewValue);
    }

    /// <summary>
    /// This method is invoked when the <see cref="Command"/> property changes.
    /// </summary>
    /// <param name="oldCommand">Old value of the <see cref="Command"/> property.</param>
    /// <param name="newCommand">New value of the <see cref="Command"/> property.</param>
    private void OnCommandChanged(ICommand oldCommand, ICommand newCommand)
    {
        // The handler is removed from the old command first so a replaced command no longer
        // updates this item.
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
    /// Detach <see cref="PopoverMenuItem.OnCanExecuteChanged"/> event handler from command.
    /// </summary>
    /// <param name="command">Command from which to detach the event handler.</param>
    private void UnhookCommand(ICommand command)
    {
        // The weak manager does not keep this item alive through a long-lived command.
        CanExecuteChangedEventManager.RemoveHandler(command, OnCanExecuteChanged);
        UpdateCanExecute();
    }

    /// <summary>
    /// This method is invoked when the <see cref="CommandParameter"/> property changes.
    /// </summary>
    /// <param name="d">
    /// The <see cref="DependencyObject"/> on which
    /// the property has changed value.
    /// </param>
    /// <param name="e">
    /// Event data that is issued by any event that
    /// tracks changes to the effective value of this property.
    /// </param>
    private static void OnCommandParameterChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        ((PopoverMenuItem)d).UpdateCanExecute();
    }

    /// <summary>
    /// Attach <see cref="PopoverMenuItem.OnCanExecuteChanged"/> event handler to command.
    /// </summary>
    /// <param name="command">Command to which to attach the event handler.</param>
    private void HookCommand(ICommand command)
    {
        CanExecuteChangedEventManager.AddHandler(command, OnCanExecuteChanged);
        UpdateCanExecute();
    }

    /// <summary>
    /// Invoked when <see cref="ICommand.CanExecuteChanged"/> is invoked on <see cref="Command"/>.
    /// </summary>
    /// <param name="sender">Event sender.</param>
    /// <param name="e">Event args.</param>
    private void OnCanExecuteChanged(object sender, EventArgs e)
    {
        UpdateCanExecute();
        // IsLoading follows only CanExecuteChanged: when a set command reports it cannot run, the
        // item is shown as loading. Setting or changing the command does not update it.
        IsLoading = Command != null && !CanExecute;
    }

    /// <summary>
    /// Updates the <see cref="CanExecute"/> property.
    /// </summary>
    private void UpdateCanExecute()
    {
        // With no command CanExecute is false; IsEnabled is coerced again each time it changes.
        CanExecute = Command != null && CommandSourceExtensions.CanExecuteCommandSource(this);
    }

    /// <summary>
    /// Invoked when IsLoading property changes.
    /// </summary>
    /// <param name="d">Dependency object for which the value is changed.</param>
    /// <param name="e">Change arguments.</param>
    private static void OnIsLoadingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var pb = (PopoverMenuItem)d;
        // This raises the shared IsLoadingChanged routed event so containers can react to any
        // loadable control.
        pb.RaiseEvent(new RoutedEventArgs(Loadable.IsLoadingChangedEvent));
    }


    /// <summary>
    /// Override for the popover on hover description value shown.
    /// </summary>
    /// <returns>Empty string.</returns>
    public override string ToString()
    {
        // An empty string keeps the ListBox default ToString of items from showing the type name
        // in tooltips or automation text.
        return string.Empty;
    }
}
