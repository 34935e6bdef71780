// Stands in for SharpVectors.Runtime.ZoomPanControl (package SharpVectors.Wpf, not served): a host
// that scales and offsets its content, with the zoom, pan and snap calls and change events the map uses.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace SharpVectors.Runtime;

/// <summary>
/// Shows its content scaled by ContentScale and shifted so that the content point
/// (ContentOffsetX, ContentOffsetY) is at the top left of the viewport.
/// </summary>
public class ZoomPanControl : ContentControl
{
    public static readonly DependencyProperty ContentScaleProperty = DependencyProperty.Register(
        nameof(ContentScale), typeof(double), typeof(ZoomPanControl),
        new FrameworkPropertyMetadata(1.0, (d, _) => ((ZoomPanControl)d).OnChanged(((ZoomPanControl)d).ContentScaleChanged)));

    public static readonly DependencyProperty ContentOffsetXProperty = DependencyProperty.Register(
        nameof(ContentOffsetX), typeof(double), typeof(ZoomPanControl),
        new FrameworkPropertyMetadata(0.0, (d, _) => ((ZoomPanControl)d).OnChanged(((ZoomPanControl)d).ContentOffsetXChanged)));

    public static readonly DependencyProperty ContentOffsetYProperty = DependencyProperty.Register(
        nameof(ContentOffsetY), typeof(double), typeof(ZoomPanControl),
        new FrameworkPropertyMetadata(0.0, (d, _) => ((ZoomPanControl)d).OnChanged(((ZoomPanControl)d).ContentOffsetYChanged)));

    private readonly ScaleTransform _scale = new();
    private readonly TranslateTransform _translate = new();

    public ZoomPanControl()
    {
        ClipToBounds = true;
        Focusable = true;
    }

    public event EventHandler? ContentScaleChanged;
    public event EventHandler? ContentOffsetXChanged;
    public event EventHandler? ContentOffsetYChanged;

    public double ContentScale { get => (double)GetValue(ContentScaleProperty); set => SetValue(ContentScaleProperty, value); }
    public double ContentOffsetX { get => (double)GetValue(ContentOffsetXProperty); set => SetValue(ContentOffsetXProperty, value); }
    public double ContentOffsetY { get => (double)GetValue(ContentOffsetYProperty); set => SetValue(ContentOffsetYProperty, value); }

    /// <summary>Seconds each animated zoom or pan takes.</summary>
    public double AnimationDuration { get; set; } = 0.4;

    public double ContentViewportWidth => ActualWidth / ContentScale;
    public double ContentViewportHeight => ActualHeight / ContentScale;

    public void ZoomTo(double scale) => ZoomAboutPoint(scale, ViewportCenter());

    public void AnimatedZoomTo(double scale) => AnimatedZoomAboutPoint(scale, ViewportCenter());

    /// <summary>Changes the scale keeping the content point under the same spot of the viewport.</summary>
    public void ZoomAboutPoint(double scale, Point contentPoint)
    {
        var (x, y) = OffsetsAfterZoom(scale, contentPoint);
        ContentScale = scale;
        ContentOffsetX = x;
        ContentOffsetY = y;
    }

    public void AnimatedZoomAboutPoint(double scale, Point contentPoint)
    {
        var (x, y) = OffsetsAfterZoom(scale, contentPoint);
        Animate(ContentScaleProperty, scale);
        Animate(ContentOffsetXProperty, x);
        Animate(ContentOffsetYProperty, y);
    }

    /// <summary>Pans so that the content point is at the center of the viewport.</summary>
    public void SnapTo(Point contentPoint)
    {
        ContentOffsetX = contentPoint.X - ContentViewportWidth / 2;
        ContentOffsetY = contentPoint.Y - ContentViewportHeight / 2;
    }

    public void AnimatedSnapTo(Point contentPoint)
    {
        Animate(ContentOffsetXProperty, contentPoint.X - ContentViewportWidth / 2);
        Animate(ContentOffsetYProperty, contentPoint.Y - ContentViewportHeight / 2);
    }

    protected override Size ArrangeOverride(Size arrangeBounds)
    {
        var size = base.ArrangeOverride(arrangeBounds);
        if (VisualChildrenCount > 0 && GetVisualChild(0) is UIElement child)
        {
            child.RenderTransform = new TransformGroup { Children = { _translate, _scale } };
        }

        return size;
    }

    private Point ViewportCenter() => new(ContentOffsetX + ContentViewportWidth / 2, ContentOffsetY + ContentViewportHeight / 2);

    private (double X, double Y) OffsetsAfterZoom(double scale, Point contentPoint)
    {
        var ratio = ContentScale / scale;
        return (contentPoint.X - (contentPoint.X - ContentOffsetX) * ratio, contentPoint.Y - (contentPoint.Y - ContentOffsetY) * ratio);
    }

    /// <summary>The animation ends holding its target, which then stays as the local value.</summary>
    private void Animate(DependencyProperty property, double to)
    {
        var animation = new DoubleAnimation(to, TimeSpan.FromSeconds(AnimationDuration)) { FillBehavior = FillBehavior.Stop };
        animation.Completed += (_, _) => SetValue(property, to);
        BeginAnimation(property, animation);
    }

    private void OnChanged(EventHandler? changed)
    {
        _scale.ScaleX = _scale.ScaleY = ContentScale;
        _translate.X = -ContentOffsetX;
        _translate.Y = -ContentOffsetY;
        changed?.Invoke(this, EventArgs.Empty);
    }
}
