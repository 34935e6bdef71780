/*
 * A ToggleButton subclass used as ComboButton's drop-down toggle. It holds an icon type, a corner
 * radius and eight brushes for pressed, hover, disabled and icon states as dependency properties
 * for its style, and no code in this class reads them. Every brush defaults to Transparent rather
 * than null. The one behaviour it adds is a public OnKeyDown that performs a click, which
 * ComboButton calls when Enter is pressed on a closed drop-down.
 */
using RalsaFen.Controls.Controls.Icons;
using RalsaFen.Controls.Helpers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;

namespace RalsaFen.Controls.Controls.Buttons
{
    public class ComboButtonToggle : ToggleButton
    {
        /// <summary>
        /// Defaults to IconTypes.Custom, the same default ContextMenuButton uses for its icon.
        /// </summary>
        public static readonly DependencyProperty IconTypeProperty = DependencyProperty.Register(
            "IconType",
            typeof(IconTypes),
            typeof(ComboButtonToggle),
            new PropertyMetadata(IconTypes.Custom));
        /// <summary>
        /// This and the brushes below all default to Transparent, so an unset colour paints nothing
        /// visible instead of leaving a null brush.
        /// </summary>
        public static readonly DependencyProperty IconForegroundColorProperty = DependencyProperty.Register(
            "IconForegroundColor",
            typeof(Brush),
            typeof(ComboButtonToggle),
            new PropertyMetadata(Brushes.Transparent));
        public static readonly DependencyProperty PressBackgroundColorProperty = DependencyProperty.Register(
            "PressBackgroundColor",
            typeof(Brush),
            typeof(ComboButtonToggle),
            new PropertyMetadata(Brushes.Transparent));
        public static readonly DependencyProperty PressForegroundColorProperty = DependencyProperty.Register(
            "PressForegroundColor",
            typeof(Brush),
            typeof(ComboButtonToggle),
            new PropertyMetadata(Brushes.Transparent));
        public static readonly DependencyProperty HoverBackgroundColorProperty = DependencyProperty.Register(
            "HoverBackgroundColor",
            typeof(Brush),
            typeof(ComboButtonToggle),
            new PropertyMetadata(Brushes.Transparent));
        public static readonly DependencyProperty HoverForegroundColorProperty = DependencyProperty.Register(
            "HoverForegroundColor",
            typeof(Brush),
            typeof(ComboButtonToggle),
            new PropertyMetadata(Brushes.Transparent));

        public static readonly DependencyProperty DisabledBackgroundColorProperty = DependencyProperty.Register(
            "DisabledBackgroundColor",
            typeof(Brush),
            typeof(ComboButtonToggle),
            new PropertyMetadata(Brushes.Transparent));

        public static readonly DependencyProperty DisabledForegroundColorProperty = DependencyProperty.Register(
            "DisabledForegroundColor",
            typeof(Brush),
            typeof(ComboButtonToggle),
            new PropertyMetadata(Brushes.Transparent));

        /// <summary>
        /// Defaults to a zero radius on all four corners.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register(
            "CornerRadius",
            typeof(CornerRadius),
            typeof(ComboButtonToggle),
            new PropertyMetadata(new CornerRadius()));

        static ComboButtonToggle()
        {
            // As in ComboButton, the default of the style key is overridden with null for this
            // type.
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(ComboButtonToggle),
                new FrameworkPropertyMetadata(null));
        }

        public IconTypes IconType
        {
            get => (IconTypes)GetValue(IconTypeProperty);
            set => SetValue(IconTypeProperty, value);
        }

        public Brush IconForegroundColor
        {
            get => (Brush)GetValue(IconForegroundColorProperty);
            set => SetValue(IconForegroundColorProperty, value);
        }

        public Brush PressBackgroundColor
        {
            get => (Brush)GetValue(PressBackgroundColorProperty);
            set => SetValue(PressBackgroundColorProperty, value);
        }

        public Brush PressForegroundColor
        {
            get => (Brush)GetValue(PressForegroundColorProperty);
            set => SetValue(PressForegroundColorProperty, value);
        }

        public Brush HoverBackgroundColor
        {
            get => (Brush)GetValue(HoverBackgroundColorProperty);
            set => SetValue(HoverBackgroundColorProperty, value);
        }

        public Brush HoverForegroundColor
        {
            get => (Brush)GetValue(HoverForegroundColorProperty);
            set => SetValue(HoverForegroundColorProperty, value);
        }

        public Brush DisabledBackgroundColor
        {
            get => (Brush)GetValue(DisabledBackgroundColorProperty);
            set => SetValue(DisabledBackgroundColorProperty, value);
        }

        public Brush DisabledForegroundColor
        {
            get => (Brush)GetValue(DisabledForegroundColorProperty);
            set => SetValue(DisabledForegroundColorProperty, value);
        }

        public CornerRadius CornerRadius
        {
            get => (CornerRadius)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }

        /// <summary>
        /// This is an overload with a different signature, not an override of the protected
        /// OnKeyDown, so normal key routing never reaches it; only direct calls do. It ignores the
        /// sender and the key and runs OnClick, which for a ToggleButton flips IsChecked and raises
        /// Click.
        /// </summary>
        public void OnKeyDown(object sender, KeyEventArgs e)
        {
            OnClick();
        }
    }
}
