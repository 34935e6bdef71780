using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;
using RalsaFen.Controls.Controls.Accessibility;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;

namespace RalsaFen.Controls.Controls.Primitives
{
    /// <summary>
    ///     Button-style control that reports on its press state. Used for press-and-hold behavior and regular press actions.
    /// </summary>
    public sealed class ClickAreaBorder : Border, ICommandSource
    {
        public ClickAreaBorder()
        {
        }

        /// <summary>
        ///     Routed event that is raised when the button is pressed by mouse, keyboard or other input or,
        ///     alternatively, the automation peer is sent synthetic click notifications.
        ///     Technologies like Windows UI Automation support a generic set of input technology-independent activation
        ///     behaviors. AutomationPeer.Invoke translates synthetic notification input into a routed
        ///     event that is raised.
        /// </summary>
        public static readonly RoutedEvent ClickEvent =
            EventManager.RegisterRoutedEvent("Click", RoutingStrategy.Bubble, typeof(RoutedEventHandler),
                typeof(ClickAreaBorder));

        /// <summary>
        ///     The DependencyProperty for the IsPressed property.
        ///     Flags: None
        ///     Default Value: false
        /// </summary>
        public static readonly DependencyProperty IsPressedProperty =
            DependencyProperty.Register("IsPressed", typeof(bool), typeof(ClickAreaBorder), new PropertyMetadata(false));

        /// <summary>
        ///     The DependencyProperty for the Command property.
        /// </summary>
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(ICommand), typeof(ClickAreaBorder),
                new FrameworkPropertyMetadata(OnCommandChanged));

        /// <summary>
        ///     The DependencyProperty for the CommandParameter property.
        /// </summary>
        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.Register("CommandParameter", typeof(object), typeof(ClickAreaBorder),
                new FrameworkPropertyMetadata(OnCommandParameterChanged));

        /// <summary>
        ///     The DependencyProperty for the CommandTarget property.
        /// </summary>
        public static readonly DependencyProperty CommandTargetProperty =
            DependencyProperty.Register("CommandTarget", typeof(IInputElement), typeof(ClickAreaBorder),
                new FrameworkPropertyMetadata(null));

        /// <summary>
        ///     The DependencyProperty for the IsCommandInfluenceOnEnablementActive property.
        /// </summary>
        public static readonly DependencyProperty IsCommandInfluenceOnEnablementActiveProperty =
            DependencyProperty.Register("IsCommandInfluenceOnEnablementActive", typeof(bool), typeof(ClickAreaBorder), new PropertyMetadata(true));

        private bool _canExecute;

        static ClickAreaBorder()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ClickAreaBorder), new FrameworkPropertyMetadata(typeof(ClickAreaBorder)));
            // Every instance reports the AutomationId ClickAreaBorder unless one is set locally.
            AutomationProperties.AutomationIdProperty.OverrideMetadata(typeof(ClickAreaBorder), new FrameworkPropertyMetadata("ClickAreaBorder"));
        }

        /// <summary>
        ///     Event correspond to left mouse button click
        /// </summary>
        public event RoutedEventHandler Click
        {
            add => AddHandler(ClickEvent, value);
            remove => RemoveHandler(ClickEvent, value);
        }

        /// <summary>
        /// Cached result of the command's CanExecute. It is false whenever Command is null.
        /// </summary>
        private bool CanExecute
        {
            get => _canExecute;
            set
            {
                if (value != CanExecute)
                {
                    _canExecute = value;
                    // Coercing IsEnabled makes WPF read IsEnabledCore again, so enablement follows
                    // the command's answer.
                    CoerceValue(IsEnabledProperty);
                }
            }
        }

        /// <summary>
        /// Determines if the Command influence on IsEnabled is active.
        /// </summary>
        /// <remarks>Default value is TRUE.</remarks>
        public bool IsCommandInfluenceOnEnablementActive
        {
            get => (bool)GetValue(IsCommandInfluenceOnEnablementActiveProperty);
            set => SetValue(IsCommandInfluenceOnEnablementActiveProperty, value);
        }

        /// <summary>
        /// Returns whether or not the ClickAreaBorder is currently in the pressed state.
        /// </summary>
        public bool IsPressed
        {
            get => (bool)GetValue(IsPressedProperty);
            // Only the input handling in this class changes the pressed state. Other code can read
            // or bind it.
            private set => SetValue(IsPressedProperty, value);
        }

        /// <summary>
        ///     The command to invoke when the button is pressed.
        /// </summary>
        [Bindable(true)]
        [Category("Action")]
        [Localizability(LocalizationCategory.NeverLocalize)]
        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        /// <summary>
        ///     The parameter to pass to the Command property of this control.
        /// </summary>
        [Bindable(true)]
        [Category("Action")]
        [Localizability(LocalizationCategory.NeverLocalize)]
        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        /// <summary>
        ///     The element on which to raise the specified Command.
        /// </summary>
        /// <remarks>
        ///     If the element is not set, the button use the button itself as the command target.
        /// </remarks>
        [Bindable(true)]
        [Category("Action")]
        public IInputElement CommandTarget
        {
            get => (IInputElement)GetValue(CommandTargetProperty);
            set => SetValue(CommandTargetProperty, value);
        }

        /// <summary>
        ///     When overridden in a derived class, gets a value that indicates whether the element has been enabled.
        /// </summary>
        /// <returns>
        ///     True if enabled; otherwise false.
        /// </returns>
        protected override bool IsEnabledCore
        {
            get
            {
                // With the influence switched off, the command never disables the control.
                if (!IsCommandInfluenceOnEnablementActive)
                {
                    return base.IsEnabledCore;
                }

                // A control with no command stays enabled even though CanExecute is then false.
                return base.IsEnabledCore && (CanExecute || Command == null);
            }
        }

        /// <summary>
        ///     MouseLeftButtonUp routed event occurs before OnLostMouseCapture -
        ///     ensure OriginalSource == this in case children implicitly capture.
        /// </summary>
        protected override void OnLostMouseCapture(MouseEventArgs e)
        {
            base.OnLostMouseCapture(e);
            // Captures taken by child elements also raise this event as it bubbles. Only losing
            // this element's own capture clears the pressed state.
            if (e.OriginalSource == this)
            {
                IsPressed = false;
            }
        }

        /// <summary>
        ///     Handler for MouseMove event.  If the mouse is captured, this method
        ///     checks to ensure that the mouse is still over the button.  It also ensures that
        ///     the left mouse button is still down -- it is possible to drag the mouse out of the
        ///     window without mouse events firing (i.e. alt-tab, ctrl-alt-sup).
        /// </summary>
        /// <param name="e">The event data for the event.</param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            // If we have capture, and the left button is down, we need to see if the mouse button is still over this button
            // or if it no longer is.  If it is no longer over the button, we need to change whether or not it looks like
            // it has captured the mouse (via the IsPressed) property
            if (IsMouseCaptured && (Mouse.PrimaryDevice.LeftButton == MouseButtonState.Pressed))
            {
                // IsPressed turns false once the pointer leaves the bounds, so a release outside
                // produces no click.
                this.UpdateIsPressed();
                e.Handled = true;
            }
        }

        /// <summary>
        ///     This method is invoked when the mouse left button is pressed over this
        ///     control.  It will capture the mouse and set the pressed state.
        /// </summary>
        /// <param name="e">The event data for the event.</param>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);

            // If another mouse button is pressed, ignore it.
            if (e.ButtonState != MouseButtonState.Pressed)
            {
                return;
            }

            // Try capturing the mouse.  If we cannot, then we do not do anything more.
            CaptureMouse();

            // Without capture the release outside the bounds would not reach this element, so no
            // press is recorded.
            if (!IsMouseCaptured)
            {
                return;
            }

            // Any processing of click stops only when the left mouse button is raised.
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                // Set only on the transition, so no redundant change notification is raised.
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

        /// <summary>
        ///     This method is invoked when the mouse left button is released over this
        ///     control.  It will release the mouse capture and will fire the click.
        /// </summary>
        /// <param name="e">The event data for the event.</param>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            // Marked handled before base runs, so parents see the release as already handled.
            e.Handled = true;

            // Read before releasing capture. ReleaseMouseCapture raises LostMouseCapture, which
            // clears IsPressed, so reading it afterwards would never click.
            bool currentlyPressed = this.IsPressed;

            if (this.IsMouseCaptured)
            {
                ReleaseMouseCapture();
            }

            if (currentlyPressed)
            {
                // Click handlers and the command run while IsPressed is still true. It is cleared
                // afterwards.
                this.OnClick();
                this.IsPressed = false;
            }

            base.OnMouseLeftButtonUp(e);
        }

        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new GenericAutomationPeer(this);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Space and Enter click at once on key down, without ever setting the pressed state,
            // and the event is left unhandled.
            if (e.Key == Key.Space || e.Key == Key.Enter)
            {
                OnClick();
            }
        }

        /// <summary>
        ///     This method is called when the left mouse button is released over the control
        ///     or the Space or Enter key is pressed. It raises the Click event and executes the command.
        /// </summary>
        /// <remarks>
        ///     Shared between keyboard and mouse click.
        /// </remarks>
        private void OnClick()
        {
            // Click handlers run before the command executes, on both the mouse and keyboard
            // paths.
            RaiseEvent(new RoutedEventArgs(ClickEvent, this));

            this.ExecuteCommandSource();
        }

        /// <summary>
        ///     Determines if the mouse is positioned over the button and sets the IsPressed accordingly.
        ///     If the position moves in the target of the button, then this button will press.
        /// </summary>
        private void UpdateIsPressed()
        {
            var p = Mouse.PrimaryDevice.GetPosition(this);
            // The position is taken relative to this element, so the scope test uses local
            // coordinates.
            var newPressed = this.IsPointInsideElementScope(p) ? true : false;

            // Assigned only on change, to avoid repeated notifications on every mouse move.
            if (newPressed != this.IsPressed)
            {
                this.IsPressed = newPressed;
            }
        }

        /// <summary>
        ///     Property changed callback for the Command property.
        /// </summary>
        private static void OnCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
            => ((ClickAreaBorder) d).OnCommandChanged((ICommand)e.OldValue, (ICommand)e.NewValue);

        /// <summary>
        ///     Unhooks the old command and hooks the new one.
        /// </summary>
        private void OnCommandChanged(ICommand oldCommand, ICommand newCommand)
        {
            // Unhooks the old command before hooking the new one. Both steps recompute CanExecute
            // against Command, which already holds the new value inside this callback.
            if (oldCommand != null)
            {
                this.UnhookCommand(oldCommand);
            }
            if (newCommand != null)
            {
                this.HookCommand(newCommand);
            }
        }

        /// <summary>
        ///     Property changed callback for the CommandParameter property.
        /// </summary>
        private static void OnCommandParameterChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
            => ((ClickAreaBorder)d).UpdateCanExecute();

        /// <summary>
        ///     Detach CanExecuteChanged event handler.
        /// </summary>
        /// <param name="command"></param>
        private void UnhookCommand(ICommand command)
        {
            // The weak event manager keeps the command's CanExecuteChanged from holding this
            // element alive.
            CanExecuteChangedEventManager.RemoveHandler(command, this.OnCanExecuteChanged);
            this.UpdateCanExecute();
        }

        /// <summary>
        ///     Attach event handler to the CanExecuteChanged event.
        /// </summary>
        /// <param name="command"></param>
        private void HookCommand(ICommand command)
        {
            CanExecuteChangedEventManager.AddHandler(command, this.OnCanExecuteChanged);
            this.UpdateCanExecute();
        }

        /// <summary>
        ///     Event handler for CanExecuteChanged event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnCanExecuteChanged(object? sender, EventArgs e)
        {
            this.UpdateCanExecute();
        }

        /// <summary>
        ///     Update CanExecute property.
        /// </summary>
        private void UpdateCanExecute()
        {
            // Re-evaluated on a command change, on CanExecuteChanged and on a parameter change,
            // since ICommand.CanExecute receives the parameter.
            CanExecute = Command != null && CommandSourceExtensions.CanExecuteCommandSource(this);
        }
    }
}
