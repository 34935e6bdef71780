using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using BrareVan.UI.Aurora.Controls.Shared;

namespace BrareVan.UI.Aurora.Controls.Controls.Layout
{
    /// <summary>
    /// Represents a popover panel that appears similar to <see cref="ContextMenu"/> but has more flexibility and controls over content.
    /// </summary>
    public class Popover : ContextMenu
    {
        /// <summary>
        /// Identifies the <see cref="Label"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty LabelProperty = DependencyProperty.Register(
            "Label",
            typeof(string),
            typeof(Popover),
            new PropertyMetadata(default(string)));

        /// <summary>
        /// Identifies the <see cref="SubHeading"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty SubHeadingProperty = DependencyProperty.Register(
            "SubHeading",
            typeof(string),
            typeof(Popover),
            new PropertyMetadata(default(string)));

        /// <summary>
        /// Identifies the <see cref="TopSpacing"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty TopSpacingProperty = DependencyProperty.Register(
            "TopSpacing",
            typeof(double),
            typeof(Popover),
            new PropertyMetadata(4.0));

        /// <summary>
        /// Identifies the <see cref="OpenedCommand"/> property.
        /// </summary>
        public static readonly DependencyProperty OpenedCommandProperty = DependencyProperty.Register(
            nameof(OpenedCommand),
            typeof(ICommand),
            typeof(Popover),
            new PropertyMetadata(null));

        /// <summary>
        /// Identifies the <see cref="ClosedCommand"/> property.
        /// </summary>
        public static readonly DependencyProperty ClosedCommandProperty = DependencyProperty.Register(
            nameof(ClosedCommand),
            typeof(ICommand),
            typeof(Popover),
            new PropertyMetadata(null));

        /// <summary>
        /// Identifies the <see cref="HorizontalAnchor"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty HorizontalAnchorProperty = DependencyProperty.Register(
            "HorizontalAnchor",
            typeof(HorizontalAnchorAlignment),
            typeof(Popover),
            new PropertyMetadata(HorizontalAnchorAlignment.Center));

        /// <summary>
        /// Initializes static members of the <see cref="Popover" /> class.
        /// </summary>
        static Popover()
        {
            // Lets Popover and its subclasses resolve their own default style instead of the
            // ContextMenu one.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(Popover), new FrameworkPropertyMetadata(typeof(Popover)));

            // Width keeps NaN (auto) as its default but every value now goes through CoerceWidth,
            // so an explicit width is widened by the border margins.
            FrameworkElement.WidthProperty.OverrideMetadata(
                typeof(Popover), new FrameworkPropertyMetadata(Double.NaN, null, CoerceWidth));
        }

        /// <summary>
        /// Gets the border control of this <see cref="Popover"/> control.
        /// </summary>
        internal InnerBorder ContextMenuBorder { get; private set; }

        /// <summary>
        /// Gets or sets the panel background.
        /// </summary>
        public Brush PanelBackground
        {
            get { return (Brush)GetValue(PanelBackgroundProperty); }
            set { SetValue(PanelBackgroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets the popover label.
        /// </summary>
        public string Label
        {
            get { return (string)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }

        /// <summary>
        /// Gets or sets the popover sub-heading.
        /// </summary>
        public string SubHeading
        {
            get { return (string)GetValue(SubHeadingProperty); }
            set { SetValue(SubHeadingProperty, value); }
        }

        /// <summary>
        /// Gets or sets the value of spacing between <see cref="ComboBox"/> and popover.
        /// </summary>
        public double TopSpacing
        {
            get { return (double)GetValue(TopSpacingProperty); }
            set { SetValue(TopSpacingProperty, value); }
        }

        /// <summary>
        /// Gets or sets the position where popover should be anchored/alligned (center by default).
        /// </summary>
        public HorizontalAnchorAlignment HorizontalAnchor
        {
            get { return (HorizontalAnchorAlignment)GetValue(HorizontalAnchorProperty); }
            set { SetValue(HorizontalAnchorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the command executed when the popover is opened.
        /// </summary>
        public ICommand OpenedCommand
        {
            get { return (ICommand)GetValue(OpenedCommandProperty); }
            set { SetValue(OpenedCommandProperty, value); }
        }

        /// <summary>
        /// Gets or sets the command executed when the popover is closed.
        /// </summary>
        public ICommand ClosedCommand
        {
            get { return (ICommand)GetValue(ClosedCommandProperty); }
            set { SetValue(ClosedCommandProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="PanelBackground"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty PanelBackgroundProperty = DependencyProperty.Register(
            "PanelBackground",
            typeof(Brush),
            typeof(Popover),
            new PropertyMetadata(default(Brush)));

        /// <summary>
        /// This method is invoked when the <see cref="Popover"/> is opened.
        /// </summary>
        /// <param name="e">The event data.</param>
        protected override void OnOpened(RoutedEventArgs e)
        {
            base.OnOpened(e);

            // The command runs only after base.OnOpened has raised Opened, and it is skipped
            // silently when it is null or CanExecute(null) is false.
            if (OpenedCommand is { } openedCommand && openedCommand.CanExecute(null))
            {
                openedCommand.Execute(null);
            }
        }

        /// <summary>
        /// This method is invoked when the <see cref="Popover"/> is closed.
        /// </summary>
        /// <param name="e">The event data.</param>
        protected override void OnClosed(RoutedEventArgs e)
        {
            base.OnClosed(e);

            // Mirrors OnOpened: ClosedCommand runs after Closed is raised, with a null parameter.
            if (ClosedCommand is { } closedCommand && closedCommand.CanExecute(null))
            {
                closedCommand.Execute(null);
            }
        }

        private const string BorderName = "Border";

        /// <summary>
        /// This method is invoked when the visual tree must be regenerated.
        /// Is used to make sure, that the visual tree is created before using it in other methods (i.e. window position calculations).
        /// </summary>
        public override void OnApplyTemplate()
        {
            // The border must be captured before base.OnApplyTemplate, because width coercion and
            // placement calculations read ContextMenuBorder and fall back to the raw width while
            // it is null.
            ContextMenuBorder = Template.FindName(BorderName, this) as InnerBorder;
            base.OnApplyTemplate();
        }

        /// <summary>
        /// Coerces the width again when the render size changes.
        /// </summary>
        /// <param name="sizeInfo">Size information about a changed layout size of an element.</param>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            // The border can only be found after the template is applied, so the width is coerced
            // again on each size change to add the border margins once they are known.
            CoerceValue(WidthProperty);
            base.OnRenderSizeChanged(sizeInfo);
        }

        private static object CoerceWidth(DependencyObject dependencyObject, object baseValue)
        {
            var self = dependencyObject as Popover;

            // NaN means auto width and is passed through unchanged, so only explicit widths get
            // the margin added.
            if (self != null && baseValue is double baseWidth && !Double.IsNaN(baseWidth))
            {
                var border = self.ContextMenuBorder;
                if (border != null)
                {
                    // Example: a base width of 200 with a border margin of 8 left and 8 right
                    // gives an effective width of 216, so the visible panel keeps the requested
                    // 200.
                    return baseWidth + border.Margin.Left + border.Margin.Right;
                }
            }

            return baseValue;
        }
    }
}
