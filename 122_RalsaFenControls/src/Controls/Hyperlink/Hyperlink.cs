/*
 * Makes a TextBlock behave as a clickable, command-driven link. On left-button down the mouse
 * handlers capture the pointer, and they keep IsPressed in step with the pointer's position.
 * Releasing while still pressed, or pressing Enter or Space, calls OnClick, which raises the
 * bubbling Click event and then executes the bound command. When Command changes, the control
 * hooks CanExecuteChanged through a weak event manager and caches the result in CanExecute, which
 * re-coerces IsEnabled when the result changes. The constructor attaches tooltip handlers that
 * Dispose removes.
 */
namespace RalsaFen.Controls.Controls.Hyperlink
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Automation.Peers;
    using System.Windows.Controls;
    using System.Windows.Input;
    using RalsaFen.Controls.Helpers;
    using RalsaFen.Controls.Controls.Hyperlink.Accessibility;

    /// <summary>
    /// Represents a hyperlink control that can execute commands and display tooltips.
    /// </summary>
    public sealed class Hyperlink  : TextBlock, ICommandSource, IDisposable
    {
        /// <summary>
        /// Bubbling event raised on every click, before the bound command is executed.
        /// </summary>
        public static readonly RoutedEvent ClickEvent =
            EventManager.RegisterRoutedEvent(
                "Click",
                RoutingStrategy.Bubble,
                typeof(RoutedEventHandler),
                typeof(Hyperlink));

        /// <summary>
        /// True while the left button is held down over the link with the mouse captured; only the
        /// mouse handlers write it, through the private setter.
        /// </summary>
        public static readonly DependencyProperty IsPressedProperty =
            DependencyProperty.Register(
                "IsPressed",
                typeof(bool),
                typeof(Hyperlink),
                new PropertyMetadata(false));

        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register(
                "Command",
                typeof(ICommand),
                typeof(Hyperlink),
                new FrameworkPropertyMetadata(OnCommandChanged));

        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.Register(
                "CommandParameter",
                typeof(object),
                typeof(Hyperlink),
                new FrameworkPropertyMetadata(OnCommandParameterChanged));

        public static readonly DependencyProperty CommandTargetProperty =
            DependencyProperty.Register(
                nameof(CommandTarget),
                typeof(IInputElement),
                typeof(Hyperlink),
                new FrameworkPropertyMetadata());

        /// <summary>
        /// Cached result of the command check; changes go through the CanExecute property so that
        /// IsEnabled is re-coerced.
        /// </summary>
        private bool _canExecute;

        static Hyperlink()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(Hyperlink),
                new FrameworkPropertyMetadata(typeof(Hyperlink)));
        }

        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new CustomHyperlinkAutomationPeer(this);
        }

        #region Properties

        public event RoutedEventHandler Click
        {
            add => AddHandler(ClickEvent, value);
            remove => RemoveHandler(ClickEvent, value);
        }

        public bool IsPressed
        {
            get => (bool)GetValue(IsPressedProperty);
            private set => SetValue(IsPressedProperty, value);
        }

        [Bindable(true), Category("Action"), Localizability(LocalizationCategory.NeverLocalize)]
        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        [Bindable(true), Category("Action"), Localizability(LocalizationCategory.NeverLocalize)]
        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        [Bindable(true), Category("Action")]
        public IInputElement CommandTarget
        {
            get => (IInputElement)GetValue(CommandTargetProperty);
            set => SetValue(CommandTargetProperty, value);
        }

        private bool CanExecute
        {
            get => _canExecute;
            set
            {
                // Coercing only on an actual change avoids re-coercing IsEnabled for every
                // CanExecuteChanged notification that leaves the result the same.
                if (value != this.CanExecute)
                {
                    _canExecute = value;
                    CoerceValue(IsEnabledProperty);
                }
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// The tooltip handlers are static methods attached to each instance; Dispose detaches them
        /// again.
        /// </summary>
        public Hyperlink()
        {
            this.ToolTipOpening += PanelPlacementCalculator.OnToolTipOpening;
            this.ToolTipClosing += PanelPlacementCalculator.OnToolTipClosing;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Detaches the two tooltip handlers added by the constructor; the command's
        /// CanExecuteChanged subscription is not touched here.
        /// </summary>
        public void Dispose()
        {
            ActionsUtilities.RunSafe(() =>
            {
                this.ToolTipClosing -= PanelPlacementCalculator.OnToolTipClosing;
            });

            ActionsUtilities.RunSafe(() =>
            {
                this.ToolTipOpening -= PanelPlacementCalculator.OnToolTipOpening;
            });
        }

        /// <summary>
        /// Capture can be lost without a button-up, for example when another element takes it.
        /// Clearing IsPressed then keeps a later release from clicking, and the OriginalSource
        /// check limits this to capture lost by this element.
        /// </summary>
        protected override void OnLostMouseCapture(MouseEventArgs e)
        {
            base.OnLostMouseCapture(e);

            if (e.OriginalSource == this)
            {
                this.IsPressed = false;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            // While dragging with capture held, the pressed state follows the pointer: moving
            // outside clears it and moving back sets it again, so releasing outside produces no
            // click.
            if (IsMouseCaptured && Mouse.PrimaryDevice.LeftButton == MouseButtonState.Pressed)
            {
                UpdateIsPressed();
                e.Handled = true;
            }
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);

            if (e.ButtonState == MouseButtonState.Pressed)
            {
                // Capturing routes the later move and button-up events here even after the pointer
                // leaves the link's bounds.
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

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            // The release is marked handled so ancestors do not also react to it.
            e.Handled = true;

            // IsPressed is read before capture is released because releasing raises
            // LostMouseCapture, whose handler sets IsPressed to false; read afterwards, it would
            // never produce a click.
            bool oldIsPressed = IsPressed;

            if (IsMouseCaptured)
            {
                ReleaseMouseCapture();
            }

            // A click needs a press that started on this link and a release while still pressed.
            // For example, press, drag out (IsPressed becomes false), then release gives no click.
            if (oldIsPressed)
            {
                this.OnClick();
                IsPressed = false;
            }

            base.OnMouseLeftButtonUp(e);
        }

        /// <summary>
        /// Enter or Space clicks on every key-down, including auto-repeat, and the base handler is
        /// not called for any key.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Enter || e.Key == Key.Space)
            {
                this.OnClick();
            }
        }

        /// <summary>
        /// The routed Click is raised first and ExecuteCommandSource runs second, so Click handlers
        /// always run before the command does.
        /// </summary>
        private void OnClick()
        {
            this.RaiseEvent(new RoutedEventArgs(ClickEvent, this));
            this.ExecuteCommandSource();
        }

        /// <summary>
        /// Takes the pointer position relative to this element and tests it with
        /// IsPointInsideElementScope; IsPressed is written only when its value would change, which
        /// avoids needless property-change notifications.
        /// </summary>
        private void UpdateIsPressed()
        {
            Point mousePosition = Mouse.PrimaryDevice.GetPosition(this);

            if (this.IsPointInsideElementScope(mousePosition))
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

        #region Events

        private static void OnCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Hyperlink)d).OnCommandChanged((ICommand)e.OldValue, (ICommand)e.NewValue);
        }

        /// <summary>
        /// The old command is unhooked before the new one is hooked. When the new value is null,
        /// the UpdateCanExecute call inside the unhook leaves CanExecute false.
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

        private void UnhookCommand(ICommand command)
        {
            // Because the weak CanExecuteChanged manager is used, the command does not hold a
            // strong reference to this link.
            CanExecuteChangedEventManager.RemoveHandler(command, OnCanExecuteChanged);
            UpdateCanExecute();
        }

        /// <summary>
        /// CanExecute is recomputed when the parameter changes because the command's answer may
        /// depend on the parameter.
        /// </summary>
        private static void OnCommandParameterChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Hyperlink)d).UpdateCanExecute();
        }

        private void HookCommand(ICommand command)
        {
            CanExecuteChangedEventManager.AddHandler(command, OnCanExecuteChanged);
            UpdateCanExecute();
        }

        private void OnCanExecuteChanged(object sender, EventArgs e)
        {
            this.UpdateCanExecute();
        }

        private void UpdateCanExecute()
        {
            // With no Command the result is false, and CanExecuteCommandSource is not consulted.
            this.CanExecute = this.Command != null && this.CanExecuteCommandSource();
        }

        #endregion
        #endregion

    }
}
