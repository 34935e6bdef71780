using System.Windows;
using System.Windows.Media;

namespace BrareVan.UI.Aurora.Controls.Behaviors;

/// <summary>
/// Pure geometry: maps a distance along a border to a point on it, and carves the path into
/// corner and edge pieces that can be drawn one by one.
/// </summary>
internal sealed class RunningBorderTrack
{
    private const double Tolerance = 0.000001;

    private readonly Segment[] _segments;

    public IReadOnlyList<Piece> Pieces { get; private set; } = Array.Empty<Piece>();

    private RunningBorderTrack(Segment[] segments, double length)
    {
        _segments = segments;
        Length = length;
        Ring = CreatePath(0, length, isClosed: true);
    }

    public double Length { get; }

    /// <summary>
    /// The ring centred on the border's own path.
    /// </summary>
    public Geometry Ring { get; }

    public static RunningBorderTrack? Create(Size size, CornerRadius cornerRadius, double thickness)
    {
        var width = size.Width - thickness;
        var height = size.Height - thickness;

        // There is no track when the stroke fills the whole size or is wider than it.
        if (width <= Tolerance || height <= Tolerance)
        {
            return null;
        }

        // The path runs along the middle of the stroke, so each radius shrinks by half the
        // thickness. It is clamped to half the shorter side so opposite corners cannot overlap.
        // For a 100×50 size with thickness 4 and radius 10: width 96, height 46, limit 23, radius
        // 8.
        var inset = thickness / 2;
        var cornerLimit = Math.Min(width, height) / 2;
        var topLeft = Math.Clamp(cornerRadius.TopLeft - inset, 0, cornerLimit);
        var topRight = Math.Clamp(cornerRadius.TopRight - inset, 0, cornerLimit);
        var bottomRight = Math.Clamp(cornerRadius.BottomRight - inset, 0, cornerLimit);
        var bottomLeft = Math.Clamp(cornerRadius.BottomLeft - inset, 0, cornerLimit);

        var right = inset + width;
        var bottom = inset + height;
        var centre = inset + width / 2;

        var builder = new Builder();
        // The loop begins at the top centre, so distance 0 is there.
        builder.AddLine(new Point(centre, inset), new Point(right - topRight, inset));
        var topRightCorner = builder.AddCorner(new Point(right - topRight, inset + topRight), topRight, -90);
        builder.AddLine(new Point(right, inset + topRight), new Point(right, bottom - bottomRight));
        var bottomRightCorner = builder.AddCorner(new Point(right - bottomRight, bottom - bottomRight), bottomRight, 0);
        builder.AddLine(new Point(right - bottomRight, bottom), new Point(inset + bottomLeft, bottom));
        var bottomLeftCorner = builder.AddCorner(new Point(inset + bottomLeft, bottom - bottomLeft), bottomLeft, 90);
        builder.AddLine(new Point(inset, bottom - bottomLeft), new Point(inset, inset + topLeft));
        var topLeftCorner = builder.AddCorner(new Point(inset + topLeft, inset + topLeft), topLeft, 180);
        builder.AddLine(new Point(inset + topLeft, inset), new Point(centre, inset));

        var track = new RunningBorderTrack(builder.Segments.ToArray(), builder.Length);

        // Each corner piece reaches onto its neighbouring edges by up to the thickness, but no
        // further than half of either edge; the edge pieces fill what lies between them.
        var topEdge = width - topLeft - topRight;
        var rightEdge = height - topRight - bottomRight;
        var bottomEdge = width - bottomRight - bottomLeft;
        var leftEdge = height - bottomLeft - topLeft;

        var lengths = new[]
        {
            topRightCorner.Widen(topEdge, rightEdge, thickness),
            bottomRightCorner.Widen(rightEdge, bottomEdge, thickness),
            bottomLeftCorner.Widen(bottomEdge, leftEdge, thickness),
            topLeftCorner.Widen(leftEdge, topEdge, thickness),
        };

        var pieces = new (double Start, double End)[]
        {
            (lengths[3].End - track.Length, lengths[0].Start),
            lengths[0],
            (lengths[0].End, lengths[1].Start),
            lengths[1],
            (lengths[1].End, lengths[2].Start),
            lengths[2],
            (lengths[2].End, lengths[3].Start),
            lengths[3],
        };

        // Pieces of zero or near-zero length are dropped, so Pieces can hold fewer than eight
        // entries.
        track.Pieces = pieces
            .Where(piece => piece.End - piece.Start > Tolerance)
            .Select(piece => track.CreatePiece(piece.Start, piece.End))
            .ToList();

        return track;
    }

    /// <summary>
    /// Position after travelling <paramref name="distance"/> from the top-centre.
    /// Negative distances wrap in the other direction.
    /// </summary>
    public Point PointAt(double distance)
    {
        var wrapped = Wrap(distance);
        var segment = SegmentAt(wrapped);
        return segment.PointAt(wrapped - segment.Start);
    }

    private Piece CreatePiece(double start, double end)
    {
        var origin = PointAt(start);
        var axis = PointAt(end) - origin;
        var axisLength = axis.Length;

        // A piece whose ends coincide gets an arbitrary unit axis, so the division never uses a
        // zero length.
        var axisDirection = axisLength > Tolerance ? axis / axisLength : new Vector(1, 0);

        // How the piece's own path length maps onto the clip's axis. 1 for a straight run;
        // greater than 1 through an arc, where the chord lags the path it spans.
        var stretch = axisLength > Tolerance ? (end - start) / axisLength : 1;

        return new Piece(start, end, CreatePath(start, end, isClosed: false), origin, axisDirection, stretch);
    }

    /// <summary>
    /// Wound in the same rotational direction as the whole loop, so a clipped run retraces
    /// the visible ring rather than running back to its own start.
    /// </summary>
    private StreamGeometry CreatePath(double start, double end, bool isClosed)
    {
        var turns = GetTurns(start, end);
        var geometry = new StreamGeometry();

        using (var context = geometry.Open())
        {
            context.BeginFigure(PointAt(start), isFilled: false, isClosed: isClosed);

            for (var i = 1; i < turns.Count; i++)
            {
                // The segment is looked up at the midpoint between two turns, because a turn
                // itself lies on a boundary shared by two segments.
                var containing = SegmentAt(Wrap((turns[i - 1] + turns[i]) / 2));
                var to = PointAt(turns[i]);

                if (containing.Radius > 0)
                {
                    // With y pointing down, the loop runs clockwise on screen: left to right along
                    // the top, then down the right side. Every arc is at most a quarter turn, so
                    // it is never the large arc.
                    context.ArcTo(to, new Size(containing.Radius, containing.Radius), 0, false, SweepDirection.Clockwise,
                        isStroked: true, isSmoothJoin: false);
                }
                else
                {
                    context.LineTo(to, isStroked: true, isSmoothJoin: false);
                }
            }
        }

        geometry.Freeze();

        return geometry;
    }

    private List<double> GetTurns(double start, double end)
    {
        var turns = new List<double>(capacity: 1) { start };

        // The first lap starts at the multiple of Length at or below start, so negative starts and
        // ranges that cross 0 still pick up every segment boundary inside them.
        for (var lap = Math.Floor(start / Length) * Length; lap < end; lap += Length)
        {
            foreach (var segment in _segments)
            {
                var turn = lap + segment.End;
                if (turn > start + Tolerance && turn < end - Tolerance)
                {
                    turns.Add(turn);
                }
            }
        }

        turns.Add(end);

        return turns;
    }

    /// <summary>
    /// A run of the border between two distances, with its own path and the axis running
    /// from its start point towards its end point.
    /// </summary>
    internal sealed record Piece(double Start, double End, Geometry Geometry, Point AxisStart, Vector AxisDirection, double Stretch);

    private Segment SegmentAt(double wrapped)
    {
        foreach (var segment in _segments)
        {
            if (wrapped < segment.End)
            {
                return segment;
            }
        }

        // Distances that land on or past the last End after rounding fall back to the final
        // segment instead of running off the array.
        return _segments[^1];
    }

    private double Wrap(double distance)
    {
        var wrapped = distance % Length;
        wrapped = wrapped < 0 ? wrapped + Length : wrapped;

        // Adding Length to a tiny negative remainder can round up to exactly Length, so that case
        // is mapped back to 0 to keep the result in [0, Length).
        return wrapped < Length ? wrapped : 0;
    }

    private sealed class Builder
    {
        public List<Segment> Segments { get; } = new();
        public double Length { get; private set; }

        public void AddLine(Point from, Point to)
        {
            var length = (to - from).Length;
            if (length <= Tolerance)
            {
                return;
            }

            // A straight segment uses radius 0 to mark it, which is how PointAt and CreatePath
            // tell lines from arcs.
            Segments.Add(new Segment(Length, length, from, to, default, 0, 0));
            Length += length;
        }

        public Corner AddCorner(Point centre, double radius, double startAngle)
        {
            // A corner with zero radius adds no segment but still returns an empty Corner at the
            // current length, so it can still be widened onto its edges.
            var start = Length;
            var length = radius * Math.PI / 2;

            if (length > Tolerance)
            {
                var angle = startAngle * Math.PI / 180;
                var from = new Point(centre.X + radius * Math.Cos(angle), centre.Y + radius * Math.Sin(angle));

                // From and To are only used by straight segments. Arcs place their points using
                // Centre, Radius and StartAngle.
                Segments.Add(new Segment(Length, length, from, from, centre, radius, angle));
                Length += length;
            }

            return new Corner(start, Length);
        }
    }

    private sealed record Segment(
        double Start,
        double Length,
        Point From,
        Point To,
        Point Centre,
        double Radius,
        double StartAngle)
    {
        public double End => Start + Length;

        public Point PointAt(double distance)
        {
            if (Radius <= 0)
            {
                return From + ((To - From) * (distance / Length));
            }

            // The angle grows by arc length divided by radius, which is clockwise on screen.
            var angle = StartAngle + (distance / Radius);

            return new Point(Centre.X + (Radius * Math.Cos(angle)), Centre.Y + (Radius * Math.Sin(angle)));
        }
    }

    private readonly record struct Corner(double Start, double End)
    {
        /// <summary>
        /// Extends the corner onto its neighbouring edges by up to <paramref name="reach"/>,
        /// never by more than half of either edge.
        /// </summary>
        public (double Start, double End) Widen(double edgeBefore, double edgeAfter, double reach) =>
        (
            Start - Math.Min(reach, Math.Max(0, edgeBefore) / 2),
            End + Math.Min(reach, Math.Max(0, edgeAfter) / 2)
        );
    }
}
