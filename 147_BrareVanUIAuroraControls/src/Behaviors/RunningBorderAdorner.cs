/*
 * Draws a 2-unit stroke along the border of the adorned element, either as a fixed ring or as a
 * moving highlight, in the brush held under the BorderAccent resource key. The path comes from
 * RunningBorderTrack.Create, using the arranged size and a corner radius that is either set
 * explicitly or found in the adorned element's visual tree. Rebuild recreates every child visual
 * when the size, the corner radius or the still mode changes. In moving mode each track piece gets
 * its own PieceVisual, and ShowHighlight slides a gradient along every piece. A brush change only
 * repaints the existing visuals.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace BrareVan.UI.Aurora.Controls.Behaviors;

internal sealed class RunningBorderAdorner : Adorner
{
    private static readonly DependencyProperty HighlightBrushProperty = DependencyProperty.Register(
        nameof(HighlightBrush),
        typeof(Brush),
        typeof(RunningBorderAdorner),
        new PropertyMetadata(null, OnHighlightBrushChanged));

    private const double Thickness = 2;

    /// <summary>
    /// Share of the track length that the highlight spans, and half of that, the reach, lies on
    /// each side of its centre: a track of 400 gives a reach of 400 * 0.23 / 2 = 46.
    /// </summary>
    private const double HighlightShare = 0.23;

    private const string HighlightBrushKey = "BorderAccent";

    private readonly VisualCollection _visuals;

    private PieceVisual[] _pieces = [];

    private Size _size;

    private CornerRadius? _cornerRadius;

    private bool _isStill;

    /// <summary>
    /// _position and _intensity keep the last values given to ShowHighlight, so Rebuild can light
    /// new pieces where the old ones were.
    /// </summary>
    private double _position;

    private double _intensity;

    public RunningBorderAdorner(UIElement adornedElement)
        : base(adornedElement)
    {
        _visuals = new VisualCollection(this);
        // The adorner only paints, so hit testing passes through to the adorned element.
        IsHitTestVisible = false;

        // A resource reference rather than a one-time lookup, so a change to the BorderAccent
        // resource reaches OnHighlightBrushChanged and repaints.
        SetResourceReference(HighlightBrushProperty, HighlightBrushKey);
    }

    public Brush? HighlightBrush
    {
        get => (Brush?)GetValue(HighlightBrushProperty);
        set => SetValue(HighlightBrushProperty, value);
    }

    public CornerRadius? CornerRadius
    {
        get => _cornerRadius;
        set
        {
            if (_cornerRadius != value)
            {
                _cornerRadius = value;
                Rebuild();
            }
        }
    }

    internal RunningBorderTrack? Track { get; private set; }

    public void ShowStill()
    {
        // Nothing in this class clears _isStill, so the adorner stays a static ring from here on.
        _isStill = true;
        Rebuild();
    }

    public void ShowHighlight(double position, double intensity)
    {
        // Kept even with no track yet. position is a fraction of a lap: 0.25 on a track of 400
        // puts the centre at offset 100.
        _position = position;
        _intensity = intensity;

        if (Track is null)
        {
            return;
        }

        double offset = position * Track.Length;
        double reach = Track.Length * HighlightShare / 2;

        foreach (PieceVisual pieceVisual in _pieces)
        {
            pieceVisual.Light(offset, Track.Length, reach, intensity);
        }
    }

    protected override int VisualChildrenCount => _visuals.Count;

    protected override Visual GetVisualChild(int index) => _visuals[index];

    protected override Size ArrangeOverride(Size finalSize)
    {
        // Rebuilds only on a real size change, because rebuilding recreates every visual.
        if (finalSize != _size)
        {
            _size = finalSize;
            Rebuild();
        }

        return finalSize;
    }

    private static void OnHighlightBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) =>
        ((RunningBorderAdorner)d).Repaint();

    // The control that paints the border (Button, FocusVisualBorder, ...) exposes its own
    // CornerRadius. Walk down through children that cover the element until one reports one
    private static CornerRadius FindCornerRadius(UIElement element)
    {
        Size elementSize = element.RenderSize;

        DependencyObject? current = element;
        while (current is not null)
        {
            // Looks up a property named CornerRadius on each element in turn, so any control type
            // that has one matches without a type check.
            if (DependencyPropertyDescriptor.FromName("CornerRadius", current.GetType(), current.GetType())
                    ?.GetValue(current) is
                CornerRadius result)
            {
                return result;
            }

            current = GetChildCovering(current, elementSize);
        }

        return default;
    }

    private static UIElement? GetChildCovering(DependencyObject parent, Size size)
    {
        for (int index = 0; index < VisualTreeHelper.GetChildrenCount(parent); index++)
        {
            // A child covers the element when both its width and its height are within half a unit
            // of the element's size.
            if (VisualTreeHelper.GetChild(parent, index) is UIElement element
                && Math.Abs(element.RenderSize.Width - size.Width) < 0.5
                && Math.Abs(element.RenderSize.Height - size.Height) < 0.5)
            {
                return element;
            }
        }

        return null;
    }

    // The color alpha multiplied by the brush opacity, so a reduced brush opacity carries over
    private Color GetColour()
    {
        // Only a solid brush gives the single colour the gradient stops need, so any other brush
        // leaves the moving highlight transparent.
        if (HighlightBrush is not SolidColorBrush brush)
        {
            return Colors.Transparent;
        }

        // Alpha 255 with opacity 0.5 gives 128. The gradient stops carry this colour and not the
        // brush, so the opacity would otherwise be lost.
        var alpha = (byte)Math.Round(brush.Color.A * Math.Clamp(brush.Opacity, 0, 1));
        return Color.FromArgb(alpha, brush.Color.R, brush.Color.G, brush.Color.B);
    }

    private void Rebuild()
    {
        _visuals.Clear();
        _pieces = [];

        Track = RunningBorderTrack.Create(
            _size,
            _cornerRadius ?? FindCornerRadius(AdornedElement),
            Thickness);

        // With no track the adorner stays empty until a later size or radius change rebuilds it.
        if (Track is null)
        {
            return;
        }

        if (_isStill)
        {
            var visual = new DrawingVisual();
            _visuals.Add(visual);
            DrawRing(visual);
            return;
        }

        double reach = Track.Length * HighlightShare / 2;
        Color colour = GetColour();

        _pieces = Track.Pieces.Select(piece => new PieceVisual(piece, reach, colour)).ToArray();

        foreach (PieceVisual pieceVisual in _pieces)
        {
            _visuals.Add(pieceVisual.Visual);
        }

        // Restores the last highlight at once, so a rebuild during a run does not leave the border
        // blank until the next tick.
        ShowHighlight(_position, _intensity);
    }

    private void Repaint()
    {
        // In still mode the pieces array is empty and only the ring needs redrawing.
        if (_isStill && _visuals.Count > 0)
        {
            DrawRing((DrawingVisual)_visuals[0]);
            return;
        }

        Color colour = GetColour();
        foreach (PieceVisual pieceVisual in _pieces)
        {
            pieceVisual.Paint(colour);
        }
    }

    private void DrawRing(DrawingVisual ring)
    {
        using DrawingContext drawingContext = ring.RenderOpen();

        if (Track is not null && HighlightBrush is not null)
        {
            drawingContext.DrawGeometry(null, new Pen(HighlightBrush, Thickness), Track.Ring);
        }
    }

    /// <summary>
    /// One stroked segment of the track. Its gradient is transparent at both ends and full colour
    /// in the middle, and shifting that gradient along the segment's axis moves the highlight.
    /// </summary>
    private sealed class PieceVisual
    {
        private readonly RunningBorderTrack.Piece _piece;

        private readonly LinearGradientBrush _brush;

        private readonly TranslateTransform _shift = new();

        /// <summary>
        /// Starts true, so the first Light call always sets the shift and the opacity.
        /// </summary>
        private bool _isLit = true;

        public PieceVisual(RunningBorderTrack.Piece piece, double reach, Color colour)
        {
            _piece = piece;

            // Dividing by Stretch turns a track distance into a distance along the piece's axis,
            // the same conversion Light uses for the shift.
            Vector rise = piece.AxisDirection * (reach / piece.Stretch);
            _brush = new LinearGradientBrush
            {
                MappingMode = BrushMappingMode.Absolute,
                StartPoint = piece.AxisStart - rise,
                EndPoint = piece.AxisStart + rise,
                Transform = _shift,
                Opacity = 0,
            };

            Paint(colour);

            using DrawingContext drawingContext = Visual.RenderOpen();
            drawingContext.DrawGeometry(null, new Pen(_brush, Thickness), piece.Geometry);
        }

        public DrawingVisual Visual { get; } = new();

        public void Paint(Color colour)
        {
            var from = Color.FromArgb(0, colour.R, colour.G, colour.B);

            var stops = new GradientStopCollection
            {
                new GradientStop(from, 0),
                new GradientStop(colour, 0.5),
                new GradientStop(from, 1),
            };
            // Frozen stops are read-only, so Paint swaps in a whole new collection rather than
            // editing the stops.
            stops.Freeze();

            _brush.GradientStops = stops;
        }

        public void Light(double centre, double length, double reach, double intensity)
        {
            // The wrapped copy of the highlight centre that falls nearest the piece is used
            double middle = (_piece.Start + _piece.End) / 2;
            // With length 400, centre 10 and a piece whose middle is 390, Round(380 / 400) = 1
            // gives 410, which is 20 past the piece instead of 380 before it.
            double copiedCentre = centre + length * Math.Round((middle - centre) / length);

            // The distance from the centre to the nearer end of the piece is zero when the centre
            // lies inside the piece. The piece is lit when that distance is under reach and
            // intensity is positive.
            bool isLit = Math.Max(0, Math.Max(_piece.Start - copiedCentre, copiedCentre - _piece.End)) < reach
                         && intensity > 0;

            // Pieces that were dark and stay dark are skipped. A piece that turns dark still gets
            // this one update, which moves its transparent gradient ends over it.
            if (!isLit && !_isLit)
            {
                return;
            }

            _isLit = isLit;

            // Places the middle stop at the copied centre, measured from the piece start along its
            // axis.
            Vector shift = _piece.AxisDirection * ((copiedCentre - _piece.Start) / _piece.Stretch);
            _shift.X = shift.X;
            _shift.Y = shift.Y;
            _brush.Opacity = intensity;
        }
    }
}
