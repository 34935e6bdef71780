namespace RalsaFen.Controls.Controls.Dividers
{
    using System.Windows;
    using System.Windows.Controls;

    #region Enums

    /// <summary>
    /// Specifies the spacing options for a divider.
    /// </summary>
    public enum DividerSpacing
    {
        None,
        /// <summary>
        /// Only the theme style interprets these values; the property itself applies no spacing.
        /// </summary>
        Horizontal16
    }

    #endregion

    /// <summary>
    /// Represents a divider control that can be used to separate content.
    /// </summary>
    public sealed class Divider : Separator
    {
        /// <summary>
        /// Registered under the property name DividerSpacing so styles and triggers can target it
        /// by that name.
        /// </summary>
        public static readonly DependencyProperty DividerSpacingProperty = DependencyProperty.Register(
            nameof(DividerSpacing),
            typeof(DividerSpacing),
            typeof(Divider),
            new PropertyMetadata(DividerSpacing.None));

        static Divider()
        {
            // Required so the Divider style replaces the inherited Separator style.
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(Divider),
                new FrameworkPropertyMetadata(typeof(Divider)));
        }

        public DividerSpacing DividerSpacing
        {
            get => (DividerSpacing)GetValue(DividerSpacingProperty);
            set => SetValue(DividerSpacingProperty, value);
        }
    }
}
