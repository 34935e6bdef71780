/*
 * A Button used as the container for each map item. X and Y hold the map position that MapControl
 * also writes to Canvas.Left and Canvas.Top. When State changes, the pin raises a bubbling
 * StateChanged routed event, so the pin itself or any ancestor can react without subscribing to
 * each pin's property.
 */
using System.Windows;
using System.Windows.Controls;
using BrareVan.LorbeRel.Map.Controls.Enums;

namespace BrareVan.LorbeRel.Map.Controls
{
    /// <summary>
    /// Map pin for indicating special locations.
    /// </summary>
    internal class Pin : Button
    {
        /// <summary>
        /// Set by MapControl together with the Canvas attached properties; changing X alone does
        /// not move the pin.
        /// </summary>
        public static readonly DependencyProperty XProperty = DependencyProperty.Register(
            nameof(X),
            typeof(double),
            typeof(Pin),
            new PropertyMetadata(0.0));

        public static readonly DependencyProperty YProperty = DependencyProperty.Register(
            nameof(Y),
            typeof(double),
            typeof(Pin),
            new PropertyMetadata(0.0));

        public static readonly DependencyProperty TooltipProperty = DependencyProperty.Register(
            nameof(Tooltip),
            typeof(string),
            typeof(Pin),
            new PropertyMetadata(null));

        /// <summary>
        /// Starts as Disconnected; the callback runs only when the effective value actually
        /// changes.
        /// </summary>
        public static readonly DependencyProperty StateProperty = DependencyProperty.Register(
            nameof(State),
            typeof(PinState),
            typeof(Pin),
            new PropertyMetadata(PinState.Disconnected, StateChangedCallback));

        /// <summary>
        /// Bubbling lets a handler on the map or a parent element catch state changes from any pin.
        /// </summary>
        public static readonly RoutedEvent StateChangedEvent = EventManager.RegisterRoutedEvent(
            nameof(StateChanged),
            RoutingStrategy.Bubble,
            typeof(RoutedEventHandler),
            typeof(Pin));

        static Pin()
        {
            // Makes the pin use the default style keyed to Pin instead of the Button style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Pin), new FrameworkPropertyMetadata(typeof(Pin)));
        }

        public double X
        {
            get => (double)GetValue(XProperty);
            set => SetValue(XProperty, value);
        }

        public double Y
        {
            get => (double)GetValue(YProperty);
            set => SetValue(YProperty, value);
        }

        public string? Tooltip
        {
            get => (string)this.GetValue(TooltipProperty);
            set => this.SetValue(TooltipProperty, value);
        }

        public PinState State
        {
            get => (PinState)GetValue(StateProperty);
            set => SetValue(StateProperty, value);
        }

        public event RoutedEventHandler StateChanged
        {
            add => AddHandler(StateChangedEvent, value);
            remove => RemoveHandler(StateChangedEvent, value);
        }

        private static void StateChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is Pin pin)
            {
                pin.OnStateChanged();
            }
        }

        private void OnStateChanged()
        {
            // Carries no old or new value, so handlers read the pin's State themselves.
            RaiseEvent(new RoutedEventArgs(StateChangedEvent));
        }
    }
}
