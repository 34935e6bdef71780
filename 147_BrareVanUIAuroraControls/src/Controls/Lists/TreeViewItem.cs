/*
 * Tree item that acts like a button. A completed left click, or Enter or Space, toggles expansion
 * when the item has children, raises a bubbling Click event and executes the attached command. On
 * press the item captures the mouse and tracks IsPressed while the pointer stays inside; a click
 * fires only on a release that follows such a press. Command changes, parameter changes and
 * CanExecuteChanged notifications all feed UpdateCanExecute, which caches the result and re-runs
 * IsEnabled coercion. Child containers are of this same type and get set position and size
 * restamped once generation finishes.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using BrareVan.UI.Aurora.Controls.Controls.Lists.Accessibility;
using BrareVan.UI.Aurora.Controls.Extensions;

using Button = System.Windows.Controls.Button;

namespace BrareVan.UI.Aurora.Controls.Controls.Lists;

public class TreeViewItem : System.Windows.Controls.TreeViewItem, ICommandSource
{
    public static readonly RoutedEvent ClickEvent = EventManager.RegisterRoutedEvent("Click", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(TreeViewItem));

    public static readonly DependencyProperty IsPressedProperty = DependencyProperty.Register("IsPressed", typeof(bool), typeof(TreeViewItem), new PropertyMetadata(false));

    public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("Command", typeof(ICommand), typeof(TreeViewItem), new FrameworkPropertyMetadata(OnCommandChanged));

    public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.Register("CommandParameter", typeof(object), typeof(TreeViewItem), new FrameworkPropertyMetadata(OnCommandParameterChanged));

    public static readonly DependencyProperty CommandTargetProperty = DependencyProperty.Register("CommandTarget", typeof(IInputElement), typeof(TreeViewItem), new FrameworkPropertyMetadata(null));

    /// <summary>
    /// Cached command availability; written only through CanExecute so that IsEnabled is coerced
    /// again exactly when the value changes.
    /// </summary>
    private bool _canExecute;

    public TreeViewItem()
    {
        // Weak subscription, so the generator does not keep this item alive; each status change
        // restamps child containers.
        WeakEventManager<ItemContainerGenerator, EventArgs>.AddHandler(base.ItemContainerGenerator, "StatusChanged", OnItemContainerGeneratorStatusChanged);
    }

    private bool CanExecute
    {
        get
        {
            return _canExecute;
        }
        set
        {
            if (value != CanExecute)
            {
                _canExecute = value;
                CoerceValue(IsEnabledProperty);
            }
        }
    }

    public event RoutedEventHandler Click
    {
        add
        {
            AddHandler(ClickEvent, value);
        }
        remove
        {
            RemoveHandler(ClickEvent, value);
        }
    }

    public bool IsPressed
    {
        get
        {
            return (bool)GetValue(IsPressedProperty);
        }
        private set
        {
            SetValue(IsPressedProperty, value);
        }
    }

    [Bindable(true)]
    [Category("Action")]
    [Localizability(LocalizationCategory.NeverLocalize)]
    public ICommand? Command
    {
        get
        {
            return (ICommand?)GetValue(CommandProperty);
        }
        set
        {
            SetValue(CommandProperty, value);
        }
    }

    [Bindable(true)]
    [Category("Action")]
    [Localizability(LocalizationCategory.NeverLocalize)]
    public object? CommandParameter
    {
        get
        {
            return GetValue(CommandParameterProperty);
        }
        set
        {
            SetValue(CommandParameterProperty, value);
        }
    }

    [Bindable(true)]
    [Category("Action")]
    public IInputElement? CommandTarget
    {
        get
        {
            return (IInputElement?)GetValue(CommandTargetProperty);
        }
        set
        {
            SetValue(CommandTargetProperty, value);
        }
    }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
        if (Template.FindName("Expander", this) is Button expanderButton)
        {
            // Removing before adding keeps a single handler if the template is applied more than
            // once with the same button.
            WeakEventManager<Button, RoutedEventArgs>.RemoveHandler(expanderButton, "Click", OnExpanderClick);
            WeakEventManager<Button, RoutedEventArgs>.AddHandler(expanderButton, "Click", OnExpanderClick);
        }
    }

    /// <summary>
    /// The expander only toggles expansion; unlike OnClick it raises no Click event and runs no
    /// command. Items without children ignore it.
    /// </summary>
    private void OnExpanderClick(object? sender, RoutedEventArgs e)
    {
        if (HasItems)
        {
            SetCurrentValue(IsExpandedProperty, !IsExpanded);
        }
    }

    protected override AutomationPeer OnCreateAutomationPeer()
    {
        return new Accessibility.TreeViewItemAutomationPeer(this);
    }

    protected override DependencyObject GetContainerForItemOverride()
    {
        return new TreeViewItem();
    }

    /// <summary>
    /// Only items of this TreeViewItem type serve as their own containers; a plain WPF TreeViewItem
    /// is wrapped in a new one.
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
    /// Clears the pressed state when this item loses capture, so it cannot stay pressed after
    /// release or a capture taken elsewhere.
    /// </summary>
    protected override void OnLostMouseCapture(MouseEventArgs e)
    {
        base.OnLostMouseCapture(e);
        if (e.OriginalSource == this)
        {
            IsPressed = false;
        }
    }

    /// <summary>
    /// While the button is held and this item has capture, IsPressed follows whether the pointer is
    /// still inside the item.
    /// </summary>
    protected override void OnMouseMove(MouseEventArgs e)
    {
        base.OnMouseMove(e);
        if (IsMouseCaptured && Mouse.PrimaryDevice.LeftButton == MouseButtonState.Pressed)
        {
            UpdateIsPressed();
            e.Handled = true;
        }
    }

    /// <summary>
    /// The base handler is not called, and the event is always marked handled.
    /// </summary>
    protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
    {
        e.Handled = true;
        if (e.ButtonState == MouseButtonState.Pressed)
        {
            CaptureMouse();
            // If capture fails, IsPressed stays false and the later release does not click.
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

    protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
    {
        e.Handled = true;
        // Read before releasing capture, because losing capture clears IsPressed in
        // OnLostMouseCapture. Example: press inside, drag out (IsPressed becomes false), then
        // release, and no click occurs.
        var isPressed = IsPressed;
        if (IsMouseCaptured)
        {
            ReleaseMouseCapture();
        }

        if (isPressed)
        {
            OnClick();
            IsPressed = false;
        }

        base.OnMouseLeftButtonUp(e);
    }

    /// <summary>
    /// Only Enter and Space are handled, and the base OnKeyDown is not called for any key.
    /// Auto-repeated presses are consumed without clicking again.
    /// </summary>
    protected override void OnKeyDown(KeyEventArgs e)
    {
        switch (e.Key)
        {
            case Key.Enter:
            case Key.Space:
                if (!e.IsRepeat)
                {
                    OnClick();
                }

                e.Handled = true;
                break;
        }
    }

    /// <summary>
    /// Order is expansion toggle, then Click event, then command, so Click handlers already see the
    /// new IsExpanded value.
    /// </summary>
    internal void OnClick()
    {
        if (HasItems)
        {
            SetCurrentValue(IsExpandedProperty, !IsExpanded);
        }

        RaiseEvent(new RoutedEventArgs(ClickEvent, this));
        this.ExecuteCommandSource();
    }

    private void OnItemContainerGeneratorStatusChanged(object? sender, EventArgs e)
    {
        this.UpdatePositionInSetProperties();
    }

    /// <summary>
    /// Writes IsPressed only when the pointer position, taken relative to this item, changes
    /// between inside and outside.
    /// </summary>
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
        ((TreeViewItem)d).OnCommandChanged((ICommand?) e.OldValue, (ICommand?) e.NewValue);
    }

    /// <summary>
    /// Moves the CanExecuteChanged subscription to the new command. Each unhook and hook
    /// recalculates availability, so clearing the command leaves CanExecute false.
    /// </summary>
    private void OnCommandChanged(ICommand? oldCommand, ICommand? newCommand)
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

    private void UnhookCommand(ICommand command)
    {
        CanExecuteChangedEventManager.RemoveHandler(command, OnCanExecuteChanged);
        UpdateCanExecute();
    }

    /// <summary>
    /// The command's availability may depend on its parameter, so it is recalculated on every
    /// parameter change.
    /// </summary>
    private static void OnCommandParameterChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        ((TreeViewItem)d).UpdateCanExecute();
    }

    private void HookCommand(ICommand command)
    {
        CanExecuteChangedEventManager.AddHandler(command, OnCanExecuteChanged);
        UpdateCanExecute();
    }

    private void OnCanExecuteChanged(object? sender, EventArgs e)
    {
        UpdateCanExecute();
    }

    /// <summary>
    /// False whenever Command is null; otherwise the result comes from the CanExecuteCommandSource
    /// extension.
    /// </summary>
    private void UpdateCanExecute()
    {
        CanExecute = Command != null && this.CanExecuteCommandSource();
    }
}
