using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace RalsaFen.Controls.Controls.Lists
{
    /// <summary>
    /// Represents a view that allows to place a sticky header in a scroll view area.
    /// </summary>
    [ContentProperty(nameof(Content))]
    public class StickyContentView : ViewBase
    {
        /// <summary>
        /// Reuses ContentPresenter.ContentProperty, so the property metadata and binding behaviour
        /// match a presenter's Content.
        /// </summary>
        public static readonly DependencyProperty ContentProperty =
            ContentPresenter.ContentProperty.AddOwner(typeof(StickyContentView));
        
        /// <summary>
        /// Resource key the view's style uses to locate its scroll viewer.
        /// </summary>
        public const string StickyContentViewScrollViewerKey = "StickyContentViewScrollViewerKey";

        /// <summary>
        /// Gets or sets the content displayed inside the view.
        /// </summary>
        public object? Content
        {
            get => GetValue(ContentProperty);
            set => SetValue(ContentProperty, value);
        }

        /// <inheritdoc />
        protected override object DefaultStyleKey => GetType();
    }
}
