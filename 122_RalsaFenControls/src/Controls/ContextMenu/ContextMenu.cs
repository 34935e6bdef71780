namespace RalsaFen.Controls.Controls.ContextMenu
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    /// <summary>
    /// Represents a context menu that can provide users with additional functionality and options.
    /// </summary>
    public sealed class ContextMenu : System.Windows.Controls.ContextMenu
    {
        /// <summary>
        /// The name of the border element in the context menu template.
        /// </summary>
        private const string BorderName = "Border";

        /// <summary>
        /// Gets or sets the background brush of the context menu panel.
        /// </summary>
        public Brush PanelBackground
        {
            get => (Brush)GetValue(PanelBackgroundProperty);
            set => SetValue(PanelBackgroundProperty, value);
        }

        /// <summary>
        /// Gets or sets the border of the context menu.
        /// </summary>
        public Border ContextMenuBorder { get; private set; }

        /// <summary>
        /// Defaults to null, so the template decides the background unless the panel background is
        /// set.
        /// </summary>
        public static readonly DependencyProperty PanelBackgroundProperty = DependencyProperty.Register(
            nameof(PanelBackground),
            typeof(Brush),
            typeof(ContextMenu),
            new PropertyMetadata(null));

        static ContextMenu()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(ContextMenu),
                new FrameworkPropertyMetadata(typeof(ContextMenu)));
        }

        public ContextMenu()
        {
            // A weak subscription so the handler does not keep the menu alive through its own
            // event.
            WeakEventManager<ContextMenu, RoutedEventArgs>.AddHandler(this, "Opened", FocusFirstItem);
        }

        /// <summary>
        /// Called when the control's template is applied.
        /// </summary>
        public override void OnApplyTemplate()
        {
            // Null if the template has no element named Border or that element is not a Border.
            // Callers must check for null.
            this.ContextMenuBorder = this.Template.FindName(BorderName, this) as Border;
            // Looked up before the base call, so the border is already set if base logic triggers
            // work that reads it.
            base.OnApplyTemplate();
        }

        /// <summary>
        /// Focuses the first item in the context menu when it is opened.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event data.</param>
        private void FocusFirstItem(object sender, RoutedEventArgs e)
        {
            // Containers may not exist yet for the first item, or the first item may be a
            // separator or other non-MenuItem. In those cases nothing gets focus.
            if (this.Items.Count > 0)
            {
                if (this.ItemContainerGenerator.ContainerFromIndex(0) is MenuItem firstItem)
                {
                    // Gives keyboard users an immediate focus target when the menu opens.
                    firstItem.Focus();
                }
            }
        }
    }
}
