/*
 * Extends the standard WPF progress bar with a text, a corner radius and two text brushes. All
 * four are plain dependency properties that this class stores but never reads itself, so any
 * effect they have comes from the control's style. The static constructor points the default style
 * key at this type, and automation uses the framework's progress bar peer.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Media;
using System.Windows.Controls;

namespace RalsaFen.Controls.Controls.Progress
{
    public class ProgressBar : System.Windows.Controls.ProgressBar
    {
        /// <summary>
        /// Defaults to null, so no text is set until a value or binding supplies one.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            nameof(Text),
            typeof(string),
            typeof(ProgressBar),
            new PropertyMetadata(null));

        /// <summary>
        /// default(CornerRadius) is zero on all four corners.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register(
            nameof(CornerRadius),
            typeof(CornerRadius),
            typeof(ProgressBar),
            new PropertyMetadata(default(CornerRadius)));

        /// <summary>
        /// Defaults to null, as does the filled brush below, which is why both wrappers are typed
        /// Brush?.
        /// </summary>
        public static readonly DependencyProperty UnfilledTextForegroundProperty = DependencyProperty.Register(
            nameof(UnfilledTextForeground),
            typeof(Brush),
            typeof(ProgressBar),
            new PropertyMetadata(null));

        public static readonly DependencyProperty FilledTextForegroundProperty = DependencyProperty.Register(
            nameof(FilledTextForeground),
            typeof(Brush),
            typeof(ProgressBar),
            new PropertyMetadata(null));

        /// <summary>
        /// The default style key metadata is overridden with this type.
        /// </summary>
        static ProgressBar()
        {
            // Without this override the theme lookup would use the base ProgressBar key and skip a
            // style written for this subclass.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ProgressBar),
                new FrameworkPropertyMetadata(typeof(ProgressBar)));
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public CornerRadius CornerRadius
        {
            get => (CornerRadius)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }

        public Brush? UnfilledTextForeground
        {
            get { return (Brush)GetValue(UnfilledTextForegroundProperty); }
            set { SetValue(UnfilledTextForegroundProperty, value); }
        }

        public Brush? FilledTextForeground
        {
            get { return (Brush)GetValue(FilledTextForegroundProperty); }
            set { SetValue(FilledTextForegroundProperty, value); }
        }

        /// <summary>
        /// Hands UI Automation the framework's ProgressBarAutomationPeer for this control.
        /// </summary>
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new ProgressBarAutomationPeer(this);
        }
    }
}
