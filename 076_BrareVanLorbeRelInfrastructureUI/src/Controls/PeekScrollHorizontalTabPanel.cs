/*
 * Lays out children in a single left-to-right row and scrolls them horizontally through
 * IScrollInfo. MeasureOverride records the extent as the summed child widths and the tallest
 * height, and the viewport as the available width. ArrangeOverride shifts every child left by the
 * current offset. Every scroll command, including vertical mouse-wheel input, goes through
 * ClampAndScroll, which keeps the offset between zero and extent minus viewport. MakeVisible
 * scrolls a child into view with PeekAmount of spare room on the side it is approached from, so a
 * neighbouring item shows partly.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Controls;

public class PeekScrollHorizontalTabPanel : Panel, IScrollInfo
{
    // How much of the item before and after the visible area should be
    // visible.
    public static readonly DependencyProperty PeekAmountProperty
        = DependencyProperty.Register(
            nameof(PeekAmount),
            typeof(double),
            typeof(PeekScrollHorizontalTabPanel),
            new PropertyMetadata(40.0));

    public double PeekAmount
    {
        get => (double)GetValue(PeekAmountProperty);
        set => SetValue(PeekAmountProperty, value);
    }

    /// <summary>
    /// Current scroll position in pixels. It is changed only by ClampAndScroll and by the clamp
    /// during measure.
    /// </summary>
    private double _offset;
    private Size _extent;
    private Size _viewport;

    /// <summary>
    /// Set by the hosting ScrollViewer, which is told to refresh its scroll bars whenever extent,
    /// viewport or offset change.
    /// </summary>
    public ScrollViewer? ScrollOwner { get; set; }

    /// <summary>
    /// Horizontal scrolling only.
    /// </summary>
    public bool CanVerticallyScroll { get; set; }

    /// <summary>
    /// True by default.
    /// </summary>
    public bool CanHorizontallyScroll { get; set; } = true;

    public double HorizontalOffset => _offset;
    /// <summary>
    /// Vertical scrolling is not supported, so this always reports 0.
    /// </summary>
    public double VerticalOffset => 0;
    public double ViewportWidth => _viewport.Width;
    public double ViewportHeight => _viewport.Height;
    public double ExtentWidth => _extent.Width;
    public double ExtentHeight => _extent.Height;

    // -------------------- LAYOUT -------------------- //

    protected override Size MeasureOverride(Size availableSize)
    {
        // Measure every child horizontally with infinite width, using the full height
        double total = 0;
        double maxH = 0;

        foreach (UIElement child in InternalChildren)
        {
            // Infinite width lets each child report its natural width. The height is limited to
            // the panel's height.
            child.Measure(new Size(double.PositiveInfinity, availableSize.Height));

            total += child.DesiredSize.Width;
            maxH = Math.Max(maxH, child.DesiredSize.Height);
        }

        _extent = new Size(total, maxH);
        // If the available width is infinite, the viewport is infinite too and MaxHorizontalOffset
        // becomes 0, so no scrolling is possible.
        _viewport = new Size(availableSize.Width, maxH);

        // Clamp the offset after the new extent/viewport are known.
        _offset = Math.Min(_offset, MaxHorizontalOffset);

        // The owner must re-read extent and viewport after every measure.
        ScrollOwner?.InvalidateScrollInfo();

        // Behave like a panel sized to its container
        return new Size(
            double.IsInfinity(availableSize.Width) ? total : availableSize.Width,
            maxH);
    }

    protected override Size ArrangeOverride(Size finalSize)
    {
        // Simple left-to-right arrangement: X decreases as _offset grows
        double x = -_offset;

        foreach (UIElement child in InternalChildren)
        {
            // Children sit end to end at their desired widths. With offset 100 and widths 80 and
            // 120, the first is placed at x=-100 and the second at x=-20.
            child.Arrange(new Rect(
                x,
                0,
                child.DesiredSize.Width,
                finalSize.Height));

            x += child.DesiredSize.Width;
        }

        return finalSize;
    }

    // -------------------- SCROLLING -------------------- //

    public void SetHorizontalOffset(double offset) => ClampAndScroll(offset);
    /// <summary>
    /// Line steps are 48 pixels and page steps are one viewport width. Offsets past either end are
    /// clamped.
    /// </summary>
    public void LineLeft()  => ClampAndScroll(_offset - LineDelta);
    public void LineRight() => ClampAndScroll(_offset + LineDelta);
    public void PageLeft()  => ClampAndScroll(_offset - PageDelta);
    public void PageRight() => ClampAndScroll(_offset + PageDelta);

    public void SetVerticalOffset(double offset) { /* no-op */ }
    public void LineUp()   { /* no-op */ }
    public void LineDown() { /* no-op */ }
    public void PageUp()   { /* no-op */ }
    public void PageDown() { /* no-op */ }

    /// <summary>
    /// Wheel steps are three lines, 144 pixels.
    /// </summary>
    public void MouseWheelLeft()  => ClampAndScroll(_offset - WheelDelta);
    public void MouseWheelRight() => ClampAndScroll(_offset + WheelDelta);
    /// <summary>
    /// Vertical wheel input is mapped to horizontal movement: up scrolls left and down scrolls
    /// right.
    /// </summary>
    public void MouseWheelUp()    => ClampAndScroll(_offset - WheelDelta);
    public void MouseWheelDown()  => ClampAndScroll(_offset + WheelDelta);

    public Rect MakeVisible(Visual visual, Rect rectangle)
    {
        // Non-UIElement visuals cannot be located, so nothing scrolls.
        if (visual is not UIElement child)
        {
            return Rect.Empty;
        }

        double childLeft = 0;
        UIElement? targetChild = null;

        // Sums the widths of the direct children before the one that is, or contains, the target.
        // A nested visual therefore resolves to its top-level child.
        foreach (UIElement candidate in InternalChildren)
        {
            if (candidate == child || candidate.IsAncestorOf(child))
            {
                targetChild = candidate;
                break;
            }

            childLeft += candidate.DesiredSize.Width;
        }

        // The visual does not belong to this panel.
        if (targetChild == null)
        {
            return Rect.Empty;
        }

        double itemWidth = targetChild.DesiredSize.Width;
        double childRight = childLeft + itemWidth;

        double viewLeft = _offset;
        double viewRight = _offset + _viewport.Width;

        double targetOffset = _offset;

        // Example: viewport 300, offset 0, peek 40, child spanning 400 to 500. 360 is not left of
        // 0, but 540 exceeds 300, so the target offset is 500-300+40=240.
        if (childLeft - PeekAmount < viewLeft)
        {
            // scroll left until we reach (childLeft - PeekAmount)
            targetOffset = childLeft - PeekAmount;
        }
        else if (childRight + PeekAmount > viewRight)
        {
            // scroll right until we reach (childRight + PeekAmount)
            targetOffset = childRight - _viewport.Width + PeekAmount;
        }

        // Clamping can cut the peek short at the ends. For the first child, a target of -40
        // becomes 0.
        ClampAndScroll(targetOffset);

        // X is given relative to the offset after scrolling.
        double visibleX = childLeft - _offset;
        return new Rect(visibleX, 0, itemWidth, child.DesiredSize.Height);
    }

    // -------------------- HELPERS -------------------- //

    private double MaxHorizontalOffset => Math.Max(0, _extent.Width - _viewport.Width);

    // Feel free to tweak these
    private double LineDelta  => 48;
    /// <summary>
    /// 3 × 48 = 144 pixels per wheel notch.
    /// </summary>
    private double WheelDelta => 3 * LineDelta;
    /// <summary>
    /// A page follows the current viewport width, so it changes whenever the panel is resized.
    /// </summary>
    private double PageDelta  => _viewport.Width;

    private void ClampAndScroll(double offset)
    {
        // Keeps the offset within 0 to MaxHorizontalOffset.
        double clamped = Math.Max(0, Math.Min(offset, MaxHorizontalOffset));

        // Changes under half a pixel are dropped, which avoids layout passes that would not move
        // anything visibly.
        if (Math.Abs(clamped - _offset) < 0.5)
        {
            return;
        }

        _offset = clamped;

        // Only arrange is needed, because scrolling moves children without changing their sizes.
        InvalidateArrange();
        ScrollOwner?.InvalidateScrollInfo();
    }
}
