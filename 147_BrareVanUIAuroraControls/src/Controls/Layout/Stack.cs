namespace BrareVan.UI.Aurora.Controls.Controls.Layout;

/// <summary>Vertical stack that puts Spacing between its children.</summary>
public class Stack : StackPanel
{
    public static readonly DependencyProperty SpacingProperty = DependencyProperty.Register(nameof(Spacing), typeof(double), typeof(Stack),
        new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsMeasure));

    public double Spacing
    {
        get => (double)GetValue(SpacingProperty);
        set => SetValue(SpacingProperty, value);
    }

    protected override Size MeasureOverride(Size constraint)
    {
        var size = base.MeasureOverride(constraint);
        return new Size(size.Width, size.Height + Math.Max(0, InternalChildren.Count - 1) * Spacing);
    }

    protected override Size ArrangeOverride(Size arrangeSize)
    {
        double top = 0;
        foreach (UIElement child in InternalChildren)
        {
            child.Arrange(new Rect(0, top, arrangeSize.Width, child.DesiredSize.Height));
            top += child.DesiredSize.Height + Spacing;
        }

        return arrangeSize;
    }
}
