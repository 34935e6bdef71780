/*
 * Sweeps a highlight band across a TextBlock's text while IsShimmering is true. Turning it on
 * attaches a private Shimmer object to the TextBlock. That object builds a horizontal gradient
 * brush from the text colour and the highlight. It also runs a storyboard that holds Foreground on
 * that brush and animates the private Progress value from 0 to 1 forever. Each Progress change
 * slides the brush's translate transform across the text span. The sweep runs only while the
 * TextBlock is visible and its non-animated Foreground is a SolidColorBrush.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace BrareVan.UI.Aurora.Controls.Behaviors;

public static class ShimmerBehavior
{
    /// <summary>
    /// Desired frame rate for the sweep storyboard, which lowers how often the band is redrawn.
    /// </summary>
    private const int FrameRate = 24;
    /// <summary>
    /// GetDefaultHighlight uses white only when some channel of the text colour, alpha included, is
    /// at least this far below 255.
    /// </summary>
    private const int MinimumDifferenceFromWhite = 64;

    /// <summary>
    /// Time for one pass of Progress from 0 to 1; the pass repeats forever.
    /// </summary>
    private static readonly Duration SweepDuration = new(TimeSpan.FromSeconds(1.5));
    /// <summary>
    /// Position is the offset within the band. Opacity is the share blended from text colour toward
    /// highlight, before HighlightOpacity scales it. Both ends are 0, so the band's edges match the
    /// plain text colour. Outside the band the brush pads with those end colours, which leaves the
    /// rest of the text unchanged.
    /// </summary>
    private static readonly (double Position, double Opacity)[] BandStops =
    {
        (0.00, 0.000),
        (0.25, 0.050),
        (0.45, 0.600),
        (0.50, 0.800),
        (0.55, 0.600),
        (0.75, 0.050),
        (1.00, 0.000)
    };

    public static readonly DependencyProperty IsShimmeringProperty = DependencyProperty.RegisterAttached(
        "IsShimmering",
        typeof(bool),
        typeof(ShimmerBehavior),
        new PropertyMetadata(false, OnIsShimmeringChanged));

    /// <summary>
    /// Only a SolidColorBrush supplies a highlight colour. Null picks a default from the text
    /// colour. Any other brush makes the highlight equal to the text colour, so no band shows.
    /// </summary>
    public static readonly DependencyProperty HighlightBrushProperty = DependencyProperty.RegisterAttached(
        "HighlightBrush",
        typeof(Brush),
        typeof(ShimmerBehavior),
        new PropertyMetadata(null, OnHighlightChanged));

    /// <summary>
    /// Scales every stop's blend and is clamped to 0..1. With the default 0.85, the centre stop
    /// blends 0.8 × 0.85 = 0.68 of the way to the highlight.
    /// </summary>
    public static readonly DependencyProperty HighlightOpacityProperty = DependencyProperty.RegisterAttached(
        "HighlightOpacity",
        typeof(double),
        typeof(ShimmerBehavior),
        new PropertyMetadata(0.85, OnHighlightChanged));

    /// <summary>
    /// Width of the band along the x axis; Resize treats negative values as 0.
    /// </summary>
    public static readonly DependencyProperty BandWidthProperty = DependencyProperty.RegisterAttached(
        "BandWidth",
        typeof(double),
        typeof(ShimmerBehavior),
        new PropertyMetadata(55d, OnBandWidthChanged));

    /// <summary>
    /// The storyboard animates this value, and its change callback is what moves the band, so no
    /// per-frame handler is needed.
    /// </summary>
    private static readonly DependencyProperty ProgressProperty = DependencyProperty.RegisterAttached(
        "Progress",
        typeof(double),
        typeof(ShimmerBehavior),
        new PropertyMetadata(0d, OnProgressChanged));

    /// <summary>
    /// Keeps the Shimmer for a TextBlock so that later property changes can reach it and turning
    /// shimmering off can detach it.
    /// </summary>
    private static readonly DependencyProperty ShimmerProperty = DependencyProperty.RegisterAttached(
        "Shimmer",
        typeof(Shimmer),
        typeof(ShimmerBehavior));

    public static bool GetIsShimmering(DependencyObject dependencyObject)
    {
        return (bool)dependencyObject.GetValue(IsShimmeringProperty);
    }

    public static void SetIsShimmering(DependencyObject dependencyObject, bool value)
    {
        dependencyObject.SetValue(IsShimmeringProperty, value);
    }

    public static Brush? GetHighlightBrush(DependencyObject dependencyObject)
    {
        return (Brush?)dependencyObject.GetValue(HighlightBrushProperty);
    }

    public static void SetHighlightBrush(DependencyObject dependencyObject, Brush? value)
    {
        dependencyObject.SetValue(HighlightBrushProperty, value);
    }

    public static double GetHighlightOpacity(DependencyObject dependencyObject)
    {
        return (double)dependencyObject.GetValue(HighlightOpacityProperty);
    }

    public static void SetHighlightOpacity(DependencyObject dependencyObject, double value)
    {
        dependencyObject.SetValue(HighlightOpacityProperty, value);
    }

    public static double GetBandWidth(DependencyObject dependencyObject)
    {
        return (double)dependencyObject.GetValue(BandWidthProperty);
    }

    public static void SetBandWidth(DependencyObject dependencyObject, double value)
    {
        dependencyObject.SetValue(BandWidthProperty, value);
    }

    /// <summary>
    /// Only TextBlocks are handled; on other elements the value is stored but has no effect.
    /// </summary>
    private static void OnIsShimmeringChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
    {
        if (dependencyObject is not TextBlock text)
        {
            return;
        }

        // The previous instance is detached first, so its visibility handler and storyboard do not
        // outlive it.
        if (text.GetValue(ShimmerProperty) is Shimmer previous)
        {
            previous.Detach();
            text.ClearValue(ShimmerProperty);
        }

        if (e.NewValue is true)
        {
            text.SetValue(ShimmerProperty, new Shimmer(text));
        }
    }

    /// <summary>
    /// Repaints the live band's stops; with no Shimmer attached, the new value is just stored.
    /// </summary>
    private static void OnHighlightChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
    {
        (dependencyObject.GetValue(ShimmerProperty) as Shimmer)?.Paint();
    }

    private static void OnBandWidthChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
    {
        (dependencyObject.GetValue(ShimmerProperty) as Shimmer)?.Resize();
    }

    /// <summary>
    /// Runs on every animated Progress frame and passes the value to MoveBand.
    /// </summary>
    private static void OnProgressChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
    {
        (dependencyObject.GetValue(ShimmerProperty) as Shimmer)?.MoveBand((double)e.NewValue);
    }

    /// <summary>
    /// State of one shimmer on one TextBlock: the band brush, its translate transform, the
    /// storyboard that is reused on each start, and whether it is running.
    /// </summary>
    private sealed class Shimmer
    {
        private readonly TextBlock _text;
        private readonly LinearGradientBrush _band;
        /// <summary>
        /// The band travels by moving this transform rather than by rebuilding the brush.
        /// </summary>
        private readonly TranslateTransform _bandOffset = new();
        private readonly Storyboard _sweep;

        /// <summary>
        /// The base Foreground the stops were last painted from; MoveBand compares against it to
        /// notice a changed text colour.
        /// </summary>
        private Brush? _base;
        private double _bandWidth;
        private bool _isRunning;

        public Shimmer(TextBlock text)
        {
            _text = text;
            // Absolute mapping makes StartPoint and EndPoint lengths rather than fractions of the
            // bounds, so the band keeps a fixed width whatever the text length.
            _band = new LinearGradientBrush
            {
                MappingMode = BrushMappingMode.Absolute,
                StartPoint = new Point(0, 0),
                Transform = _bandOffset,
            };
            // Sets EndPoint from BandWidth; the stops are painted later, in Start.
            Resize();

            var progress = new DoubleAnimation(0, 1, SweepDuration)
            {
                RepeatBehavior = RepeatBehavior.Forever,
            };
            Storyboard.SetTargetProperty(progress, new PropertyPath(ProgressProperty));

            // Holds Foreground on the band brush. It shares the brush reference, so later changes
            // to stops and offset show through.
            var colours = new BandAnimation(_band);
            Storyboard.SetTargetProperty(colours, new PropertyPath(TextBlock.ForegroundProperty));

            _sweep = new Storyboard();
            _sweep.Children.Add(progress);
            _sweep.Children.Add(colours);
            Timeline.SetDesiredFrameRate(_sweep, FrameRate);

            // The storyboard runs only while the text is visible; this handler starts and stops
            // it.
            text.IsVisibleChanged += OnIsVisibleChanged;
            if (text.IsVisible)
            {
                Start();
            }
        }

        /// <summary>
        /// Unhooks the visibility handler and removes the storyboard, which returns Foreground to
        /// its base value.
        /// </summary>
        public void Detach()
        {
            _text.IsVisibleChanged -= OnIsVisibleChanged;
            Stop();
        }

        /// <summary>
        /// Rebuilds the stops from the non-animated Foreground. It returns false when that brush is
        /// not a SolidColorBrush, and callers then refuse to run.
        /// </summary>
        public bool Paint()
        {
            // The base value is read because, while the storyboard runs, the current Foreground is
            // the band brush itself.
            _base = _text.GetAnimationBaseValue(TextBlock.ForegroundProperty) as Brush;
            if (_base is not SolidColorBrush baseBrush)
            {
                return false;
            }

            // The brush's opacity is folded into the colour's alpha.
            var text = WithOpacity(baseBrush.Color, baseBrush.Opacity);
            var highlight = GetHighlightBrush(_text) is SolidColorBrush highlightBrush
                ? WithOpacity(highlightBrush.Color, highlightBrush.Opacity)
                : GetHighlightBrush(_text) is null
                    ? GetDefaultHighlight(text)
                    : text;
            var intensity = Math.Clamp(GetHighlightOpacity(_text), 0, 1);

            var stops = new GradientStopCollection();
            foreach (var stop in BandStops)
            {
                // Example: with black text, a white highlight and default intensity, the centre
                // stop blends 0.68, giving RGB 173 at alpha 255.
                stops.Add(new GradientStop(Blend(text, highlight, stop.Opacity * intensity), stop.Position));
            }

            stops.Freeze();
            _band.GradientStops = stops;
            return true;
        }

        public void Resize()
        {
            // Negative widths become 0, which collapses the band.
            _bandWidth = Math.Max(0, GetBandWidth(_text));
            _band.EndPoint = new Point(_bandWidth, 0);
        }

        public void MoveBand(double progress)
        {
            // A different base Foreground object triggers a repaint. If the new brush is not
            // solid, the sweep stops rather than showing old colours.
            if (_text.GetAnimationBaseValue(TextBlock.ForegroundProperty) != _base && !Paint())
            {
                Stop();
                return;
            }

            var (x, width) = GetTextSpan();
            // The band starts just left of the text and ends just right of it. Example: with text
            // at x 0, width 100 and band 55, progress 0 gives -55, 0.5 gives 22.5 and 1 gives 100.
            _bandOffset.X = x - _bandWidth + (Math.Clamp(progress, 0, 1) * (width + _bandWidth));
        }

        /// <summary>
        /// Falls back to a fully transparent copy of the text colour, so on near-white text the
        /// band fades the text instead of brightening it. Example: black text differs by 255 and
        /// gets white; opaque text at 230,230,230 differs by at most 25.
        /// </summary>
        private static Color GetDefaultHighlight(Color text)
        {
            var contrast = Math.Max(
                Math.Max(Colors.White.A - text.A, Colors.White.R - text.R),
                Math.Max(Colors.White.G - text.G, Colors.White.B - text.B));
            return contrast >= MinimumDifferenceFromWhite ? Colors.White : Color.FromArgb(0, text.R, text.G, text.B);
        }

        /// <summary>
        /// Example: alpha 255 at opacity 0.5 is 127.5, rounded to 128.
        /// </summary>
        private static Color WithOpacity(Color colour, double opacity)
        {
            return Color.FromArgb((byte)Math.Round(colour.A * opacity), colour.R, colour.G, colour.B);
        }

        private static Color Blend(Color under, Color over, double alpha)
        {
            return Color.FromArgb(
                Mix(under.A, over.A, alpha),
                Mix(under.R, over.R, alpha),
                Mix(under.G, over.G, alpha),
                Mix(under.B, over.B, alpha));
        }

        /// <summary>
        /// Interpolates one channel linearly. Example: 0 toward 255 at 0.68 is 173.4, rounded to
        /// 173. The weights stay within 0..0.8, so the result fits in a byte.
        /// </summary>
        private static byte Mix(byte under, byte over, double alpha)
        {
            return (byte)Math.Round(under + ((over - under) * alpha));
        }

        private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (_text.IsVisible)
            {
                Start();
            }
            else
            {
                Stop();
            }
        }

        /// <summary>
        /// Returns early when already running or when the base Foreground cannot be painted, so a
        /// non-solid Foreground never gets the band.
        /// </summary>
        private void Start()
        {
            if (_isRunning || !Paint())
            {
                return;
            }

            _isRunning = true;
            // SnapshotAndReplace replaces other animations on Foreground and Progress.
            // isControllable lets Stop remove the storyboard later.
            _sweep.Begin(_text, HandoffBehavior.SnapshotAndReplace, isControllable: true);
            // The storyboard is registered on the TextBlock through WindowAnimationPauser; Stop
            // clears it again.
            WindowAnimationPauser.SetCodeStoryboard(_text, _sweep);
        }

        private void Stop()
        {
            if (!_isRunning)
            {
                return;
            }

            _isRunning = false;
            // Removing the clocks takes the band brush off Foreground and returns Progress to its
            // default.
            _sweep.Remove(_text);
            _text.ClearValue(WindowAnimationPauser.CodeStoryboardProperty);
        }

        /// <summary>
        /// Finds where the glyphs sit inside the TextBlock so that the band sweeps the text rather
        /// than the whole box.
        /// </summary>
        private (double X, double Width) GetTextSpan()
        {
            var margin = _text.Margin;
            var padding = _text.Padding;
            var boxWidth = Math.Max(0, _text.ActualWidth - padding.Left - padding.Right);
            // DesiredSize includes margin and padding, so both are subtracted. The text width is
            // then capped at the space inside the padding.
            var textWidth = Math.Clamp(
                _text.DesiredSize.Width - margin.Left - margin.Right - padding.Left - padding.Right,
                0,
                boxWidth);
            var left = padding.Left;
            // Example: an inner width of 200 with text 120 wide gives offset 80 for Right and 40
            // for Center; every other alignment gives 0.
            var offset = _text.TextAlignment switch
            {
                TextAlignment.Right => boxWidth - textWidth,
                TextAlignment.Center => (boxWidth - textWidth) / 2,
                _ => 0,
            };

            return (left + offset, textWidth);
        }
    }

    /// <summary>
    /// Zero-length animation that supplies the band brush as the Foreground value. With the default
    /// HoldEnd fill, it keeps that value for as long as the storyboard runs.
    /// </summary>
    private sealed class BandAnimation : AnimationTimeline
    {
        private Brush _band = null!;

        private BandAnimation()
        {
        }

        public BandAnimation(Brush band)
        {
            _band = band;
            Duration = new Duration(TimeSpan.Zero);
        }

        public override Type TargetPropertyType => typeof(Brush);

        public override object GetCurrentValue(
            object defaultOriginValue,
            object defaultDestinationValue,
            AnimationClock animationClock)
        {
            // If no brush was set, the default destination value is kept.
            return _band ?? defaultDestinationValue;
        }

        /// <summary>
        /// Freezable needs this to create the empty instance that the copy overrides then fill.
        /// </summary>
        protected override Freezable CreateInstanceCore() => new BandAnimation();

        /// <summary>
        /// All four copy paths carry over the same brush reference, not a clone. Clocks are built
        /// from frozen copies of their timelines, and the live brush must stay the one shown.
        /// </summary>
        protected override void CloneCore(Freezable sourceFreezable)
        {
            base.CloneCore(sourceFreezable);
            _band = ((BandAnimation)sourceFreezable)._band;
        }

        protected override void CloneCurrentValueCore(Freezable sourceFreezable)
        {
            base.CloneCurrentValueCore(sourceFreezable);
            _band = ((BandAnimation)sourceFreezable)._band;
        }

        protected override void GetAsFrozenCore(Freezable sourceFreezable)
        {
            base.GetAsFrozenCore(sourceFreezable);
            _band = ((BandAnimation)sourceFreezable)._band;
        }

        protected override void GetCurrentValueAsFrozenCore(Freezable sourceFreezable)
        {
            base.GetCurrentValueAsFrozenCore(sourceFreezable);
            _band = ((BandAnimation)sourceFreezable)._band;
        }
    }
}
