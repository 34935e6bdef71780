/*
 * Lays out children in one row or column like a StackPanel, keeping the inherited measuring and
 * replacing only arrangement, so that setting ReverseOrder places the last child first. Children
 * are placed one after another from the origin, each given its desired length along the stacking
 * axis.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace RalsaFen.Controls.Controls.Primitives;

public class ReversibleStackPanel : StackPanel
{
    /// <summary>
    /// AffectsArrange makes a change rerun only the arrange pass, since reversing changes
    /// positions, not sizes.
    /// </summary>
    public static readonly DependencyProperty ReverseOrderProperty =
        DependencyProperty.Register(nameof(ReverseOrder), typeof(bool), typeof(ReversibleStackPanel),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsArrange));

    public bool ReverseOrder
    {
        get => (bool)GetValue(ReverseOrderProperty);
        set => SetValue(ReverseOrderProperty, value);
    }

    protected override Size ArrangeOverride(Size arrangeSize)
    {
        double x = 0;
        double y = 0;
        IEnumerable<UIElement> internalChildren = ReverseOrder ?
            InternalChildren.Cast<UIElement>().Reverse() :
            InternalChildren.Cast<UIElement>();

        foreach (var element in internalChildren)
        {
            Size childSize;
            if (Orientation == Orientation.Horizontal)
            {
                // Across the stacking axis a child gets the larger of the panel's size and its own
                // desired size, so a taller child overflows rather than being squeezed.
                childSize = new Size(element.DesiredSize.Width, Math.Max(arrangeSize.Height, element.DesiredSize.Height));
                element.Arrange(new Rect(new Point(x, y), childSize));
                x += childSize.Width;
            }
            else
            {
                childSize = new Size(Math.Max(arrangeSize.Width, element.DesiredSize.Width), element.DesiredSize.Height);
                element.Arrange(new Rect(new Point(x, y), childSize));
                y += childSize.Height;
            }
        }

        return Orientation == Orientation.Vertical
            ? new Size(arrangeSize.Width, y)
            : new Size(x, arrangeSize.Height);
    }
}
