using System.Runtime.CompilerServices;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Threading;

namespace BrareVan.UI.Aurora.Controls.Controls.Layout;

/// <summary>
/// Represents a custom tooltip control with enhanced styling and behavior.
/// </summary>
[ContentProperty(nameof(Label))]
public class PopoverToolTip : ToolTip
{
    private const string BorderName = "Border";

    /// <summary>Identifies the <see cref="PanelBackgroundProperty"/> dependency property.</summary>
    public static readonly DependencyProperty PanelBackgroundProperty = DependencyProperty.Register(
        nameof(PanelBackground),
        typeof(Brush),
        typeof(PopoverToolTip),
        new PropertyMetadata(default(Brush)));

    /// <summary>Identifies the <see cref="LabelProperty"/> dependency property.</summary>
    public static readonly DependencyProperty LabelProperty = DependencyProperty.Register(
        nameof(Label),
        typeof(string),
        typeof(PopoverToolTip),
        new PropertyMetadata(default(string)));

    /// <summary>Identifies the <see cref="SubHeadingProperty"/> dependency property.</summary>
    public static readonly DependencyProperty SubHeadingProperty = DependencyProperty.Register(
        nameof(SubHeading),
        typeof(string),
        typeof(PopoverToolTip),
        new PropertyMetadata(default(string)));

    /// <summary>Identifies the <see cref="TopSpacingProperty"/> dependency property.</summary>
    public static readonly DependencyProperty TopSpacingProperty = DependencyProperty.Register(
        nameof(TopSpacing),
        typeof(double),
        typeof(PopoverToolTip),
        new PropertyMetadata(4.0d));

    /// <summary>Identifies the <see cref="OpenedCommandProperty"/> dependency property.</summary>
    public static readonly DependencyProperty OpenedCommandProperty = DependencyProperty.Register(
        nameof(OpenedCommand),
        typeof(ICommand),
        typeof(PopoverToolTip),
        new PropertyMetadata(default(ICommand)));

    /// <summary>Identifies the <see cref="ClosedCommandProperty"/> dependency property.</summary>
    public static readonly DependencyProperty ClosedCommandProperty = DependencyProperty.Register(
        nameof(ClosedCommand),
        typeof(ICommand),
        typeof(PopoverToolTip),
        new PropertyMetadata(default(ICommand)));

    /// <summary>
    /// Registers the default style key so the theme template for this type is used, and hooks Width
    /// coercion so explicit widths include the template border's margins.
    /// </summary>
    static PopoverToolTip()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(PopoverToolTip), new FrameworkPropertyMetadata(typeof(PopoverToolTip)));

        // The NaN default means auto width, which CoerceWidth passes through unchanged, so only
        // explicit widths are adjusted.
        WidthProperty.OverrideMetadata(
            typeof(PopoverToolTip),
            new FrameworkPropertyMetadata(double.NaN, propertyChangedCallback: null, coerceValueCallback: CoerceWidth));
    }

    /// <summary>
    /// Set from the template in OnApplyTemplate. It is null before the template is applied, or when
    /// the part named "Border" is missing or is not an InnerBorder.
    /// </summary>
    internal InnerBorder? ContextMenuBorder { get; private set; }

    /// <summary>
    /// Gets or sets the label of the tooltip.
    /// </summary>
    public string Label
    {
        get => (string)GetValue(LabelProperty);
        set => SetValue(LabelProperty, value);
    }

    /// <summary>
    /// Gets or sets the sub-heading of the tooltip.
    /// </summary>
    public string SubHeading
    {
        get => (string)GetValue(SubHeadingProperty);
        set => SetValue(SubHeadingProperty, value);
    }

    /// <summary>
    /// Gets or sets the top spacing of the tooltip.
    /// </summary>
    public double TopSpacing
    {
        get => (double)GetValue(TopSpacingProperty);
        set => SetValue(TopSpacingProperty, value);
    }

    /// <summary>
    /// Gets or sets the background brush for the tooltip's label panel.
    /// </summary>
    public Brush? PanelBackground
    {
        get => (Brush?)GetValue(PanelBackgroundProperty);
        set => SetValue(PanelBackgroundProperty, value);
    }

    /// <summary>
    /// Gets or sets the command to execute when the tooltip is opened.
    /// </summary>
    public ICommand OpenedCommand
    {
        get => (ICommand)GetValue(OpenedCommandProperty);
        set => SetValue(OpenedCommandProperty, value);
    }

    /// <summary>
    /// Gets or sets the command to execute when the tooltip is closed.
    /// </summary>
    public ICommand ClosedCommand
    {
        get => (ICommand)GetValue(ClosedCommandProperty);
        set => SetValue(ClosedCommandProperty, value);
    }

    /// <inheritdoc/>
    protected override void OnOpened(RoutedEventArgs e)
    {
        // Base runs first, so Opened event handlers fire before the command.
        base.OnOpened(e);

        // The property is read once into a local. The command runs with a null parameter and is
        // skipped silently when absent or when CanExecute refuses.
        var command = OpenedCommand;
        if (command != null && command.CanExecute(null))
        {
            command.Execute(null);
        }
    }

    /// <inheritdoc/>
    protected override void OnClosed(RoutedEventArgs e)
    {
        base.OnClosed(e);

        // Same rule as on open: base Closed handlers first, then the command only if present and
        // executable.
        var command = ClosedCommand;
        if (command != null && command.CanExecute(null))
        {
            command.Execute(null);
        }
    }

    /// <inheritdoc/>
    public override void OnApplyTemplate()
    {
        // Looked up before base.OnApplyTemplate. The `as` cast leaves the property null rather
        // than throwing on a wrong element type.
        ContextMenuBorder = Template.FindName(BorderName, this) as InnerBorder;

        base.OnApplyTemplate();
    }

    /// <inheritdoc/>
    protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
    {
        // Re-coerce on every size change so the width picks up border margins once the template
        // border exists.
        CoerceValue(WidthProperty);

        base.OnRenderSizeChanged(sizeInfo);
    }

    /// <summary>
    /// Coerces a width property value based on the border's margin.
    /// </summary>
    private static object? CoerceWidth(DependencyObject dependencyObject, object? baseValue)
    {
        // Auto (NaN) widths and non-double values are returned unchanged.
        if (dependencyObject is PopoverToolTip popover && baseValue is double width && !double.IsNaN(width))
        {
            var border = popover.ContextMenuBorder;
            if (border is not null)
            {
                // For example, width 200 with border margins Left 8 and Right 8 becomes 216.
                return width + border.Margin.Left + border.Margin.Right;
            }
        }

        return baseValue;
    }
}
