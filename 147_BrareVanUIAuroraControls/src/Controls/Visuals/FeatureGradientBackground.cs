using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace BrareVan.UI.Aurora.Controls.Controls.Visuals;

/// <summary>
/// A background control that draws a glow gradient.
/// It adapts the glow within its bounding box dynamically.
/// </summary>
public class FeatureGradientBackground : Control, IVersionedControl
{
    /// <summary>
    /// Identifies the <see cref="GlowColor"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty GlowColorProperty =
        DependencyProperty.Register(
            nameof(GlowColor),
            typeof(Color),
            typeof(FeatureGradientBackground));

    /// <summary>
    /// Gets the version of the control.
    /// </summary>
    public Version Version { get; } = new(1, 0);

    /// <summary>
    /// The glow height scales by tileWidth divided by 900. For example, an 800-wide tile gives a
    /// factor of 0.889 and a height of about 333.
    /// </summary>
    private const double ReferenceWidth = 900d; // Width of a single stretchable tile image

    /// <summary>
    /// Widths above 800 stop growing the tile, so on wide windows the glow keeps a fixed size
    /// instead of stretching.
    /// </summary>
    private const double MaxElementWidth = 800d; // Maximum width for the image tile, breaking scaling for large windows on purpose
    private const double GlowStripHeight = 375d; // Height of the glow strip in the image

    private System.Windows.Controls.Image? _glowImage;
    private const string GlowImageName = "GlowImage";

    static FeatureGradientBackground()
    {
        // Passing null keeps the default style key inherited from Control, so the theme has to
        // target this type explicitly.
        DefaultStyleKeyProperty.OverrideMetadata(
            typeof(FeatureGradientBackground),
            new FrameworkPropertyMetadata(null));
    }

    /// <summary>
    /// Gets or sets the static color of the top glow.
    /// </summary>
    public Color GlowColor
    {
        get => (Color)GetValue(GlowColorProperty);
        set => SetValue(GlowColorProperty, value);
    }

    /// <inheritdoc />
    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
        _glowImage = GetTemplateChild(GlowImageName) as System.Windows.Controls.Image;
    }

    private double? _lastBucketedWidth = null;

    /// <inheritdoc />
    protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
    {
        base.OnRenderSizeChanged(sizeInfo);
        // Zero-width layouts and changes of less than half a pixel are skipped to avoid resizing
        // the glow repeatedly while a window is being dragged.
        if (ActualWidth <= 0 || _lastBucketedWidth is { } lastBucketedWidth && Math.Abs(lastBucketedWidth - sizeInfo.NewSize.Width) < 0.5)
        {
            return;
        }

        double tileWidth = Math.Min(sizeInfo.NewSize.Width, MaxElementWidth);
        double scaleFactor = tileWidth / ReferenceWidth;

        // The template part is optional; the last width is still recorded without it, so if the
        // template is applied later, the glow is not sized until the next width change.
        if (_glowImage is not null) _glowImage.Width = tileWidth;
        if (_glowImage is not null) _glowImage.Height = GlowStripHeight * scaleFactor;

        _lastBucketedWidth = sizeInfo.NewSize.Width;
    }
}
