using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using RalsaFen.Controls.Controls.Animations;

namespace RalsaFen.Controls.Controls.Progress
{
    /// <summary>
    /// SimpleSpinner - loading indicator.
    /// </summary>
    [Bars.InfoBarBadgeContent]
    public sealed class SimpleSpinner : Control
    {
        /// <summary>
        /// Brush property.
        /// </summary>
        public static readonly DependencyProperty BrushProperty = DependencyProperty.Register(nameof(Brush),
            typeof(System.Windows.Media.Brush),
            typeof(SimpleSpinner),
            new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Initializes static members of the <see cref="SimpleSpinner"/> class.
        /// </summary>
        static SimpleSpinner()
        {
            // DefaultStyleKeyProperty Overriding
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SimpleSpinner), new FrameworkPropertyMetadata((object)null));
        }
        /// <summary>
        /// Gets or sets Brush.
        /// </summary>
        public System.Windows.Media.Brush Brush
        {
            // Null by default with no fallback, so without a style or local value there is no
            // brush to draw with.
            get { return (System.Windows.Media.Brush)GetValue(BrushProperty); }
            set { SetValue(BrushProperty, value); }
        }
    }
}
