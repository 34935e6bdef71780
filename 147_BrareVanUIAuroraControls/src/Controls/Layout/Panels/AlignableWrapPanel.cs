/*
 * Lays children out left to right in rows and starts a new row when the next child's desired width
 * would overflow the available width. Each row is then shifted by HorizontalContentAlignment.
 * MeasureOverride and ArrangeOverride walk the children with the same wrapping rule, and
 * ArrangeLine places one finished row given its index range. A child wider than the whole width
 * gets a row to itself.
 */
using System.Windows;
using System.Windows.Controls;

namespace BrareVan.UI.Aurora.Controls.Controls.Layout.Panels;

/// <summary>
/// A wrapping panel that supports controlling the horizontal alignment of its children.
/// Unlike <see cref="WrapPanel"/>, children are positioned according to
/// <see cref="HorizontalContentAlignment"/>.
/// </summary>
public class AlignableWrapPanel : Panel
{
    /// <summary>
    /// Registered with AffectsArrange only, because alignment moves rows sideways but never changes
    /// a size, so measure need not rerun.
    /// </summary>
    public static readonly DependencyProperty HorizontalContentAlignmentProperty =
        DependencyProperty.Register(
            nameof(HorizontalContentAlignment),
            typeof(HorizontalAlignment),
            typeof(AlignableWrapPanel),
            new FrameworkPropertyMetadata(
                HorizontalAlignment.Left,
                FrameworkPropertyMetadataOptions.AffectsArrange));

    /// <summary>
    /// Gets or sets the horizontal alignment of children within a wrapped row.
    /// </summary>
    public HorizontalAlignment HorizontalContentAlignment
    {
        get => (HorizontalAlignment)GetValue(HorizontalContentAlignmentProperty);
        set => SetValue(HorizontalContentAlignmentProperty, value);
    }

    protected override Size MeasureOverride(Size constraint)
    {
        Size lineSize = new Size();
        Size pannelSize = new Size();

        var children = InternalChildren;
        for (int i = 0; i < children.Count; i++)
        {
            var child = children[i];

            // Each child is offered the full constraint, not the space left on the row, so
            // DesiredSize is its natural size. With an infinite width no row ever overflows.
            child.Measure(constraint);

            Size sz = child.DesiredSize;
            if (lineSize.Width + sz.Width > constraint.Width)
            {
                pannelSize.Width = Math.Max(lineSize.Width, pannelSize.Width);
                pannelSize.Height += lineSize.Height;
                lineSize = sz;

                // An oversized child is counted as its own row at once, and the running row resets
                // to empty. With width 100 and widths 40, 40, 120, 30, the rows are 80, 120 and
                // 30, and the panel is 120 wide.
                if (sz.Width > constraint.Width)
                {
                    pannelSize.Width = Math.Max(sz.Width, pannelSize.Width);
                    pannelSize.Height += sz.Height;
                    lineSize = new Size();
                }
            }
            else
            {
                lineSize.Width += sz.Width;
                lineSize.Height = Math.Max(sz.Height, lineSize.Height);
            }
        }

        pannelSize.Width = Math.Max(lineSize.Width, pannelSize.Width);
        pannelSize.Height += lineSize.Height;

        return pannelSize;
    }

    protected override Size ArrangeOverride(Size arrangeBounds)
    {
        int firstInLine = 0;
        Size currentLineSize = new Size();
        double y = 0;

        var children = InternalChildren;
        for (int i = 0; i < children.Count; i++)
        {
            var sz = children[i].DesiredSize;

            // This must break rows where MeasureOverride did. It uses the arranged width, so a
            // final size that differs from the measure constraint can break at other points.
            if (currentLineSize.Width + sz.Width > arrangeBounds.Width)
            {
                ArrangeLine(y, currentLineSize, arrangeBounds.Width, firstInLine, i);

                y += currentLineSize.Height;
                currentLineSize = sz;

                if (sz.Width > arrangeBounds.Width)
                {
                    // The oversized child is arranged alone as the range i..i+1. firstInLine moves
                    // past it so the trailing-row call does not arrange it again.
                    ArrangeLine(y, sz, arrangeBounds.Width, i, i + 1);
                    y += sz.Height;
                    currentLineSize = new Size();
                    firstInLine = i + 1;
                    continue;
                }

                firstInLine = i;
            }
            else
            {
                currentLineSize.Width += sz.Width;
                currentLineSize.Height = Math.Max(sz.Height, currentLineSize.Height);
            }
        }

        if (firstInLine < children.Count)
        {
            ArrangeLine(y, currentLineSize, arrangeBounds.Width, firstInLine, children.Count);
        }

        return arrangeBounds;
    }

    private void ArrangeLine(double y, Size lineSize, double boundsWidth, int start, int end)
    {
        double x = 0;

        switch (HorizontalContentAlignment)
        {
            case HorizontalAlignment.Center:
                // With bounds 100 and a row 80 wide, a centered row starts at x = 10. A row wider
                // than the bounds gets a negative offset. Any other value, including Stretch,
                // starts at 0.
                x = (boundsWidth - lineSize.Width) / 2;
                break;
            case HorizontalAlignment.Right:
                x = boundsWidth - lineSize.Width;
                break;
        }

        var children = InternalChildren;
        for (int i = start; i < end; i++)
        {
            UIElement child = children[i];
            // Each child keeps its desired width but takes the full row height.
            child.Arrange(new Rect(x, y, child.DesiredSize.Width, lineSize.Height));
            x += child.DesiredSize.Width;
        }
    }
}
