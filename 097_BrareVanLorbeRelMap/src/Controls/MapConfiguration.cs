namespace BrareVan.LorbeRel.Map.Controls;

/// <summary>
/// The map image's size in pixels, the part of it shown, the longitude the image is shifted by,
/// and the zoom levels the map steps through (ascending).
/// </summary>
internal sealed class MapConfiguration
{
    public double MapWidth { get; init; }
    public double MapHeight { get; init; }
    public double VisibleMapWidth { get; init; }
    public double VisibleMapHeight { get; init; }
    public double LongitudeShift { get; init; }
    public double MinScale { get; init; }
    public double MaxScale { get; init; }
    public double DefaultScale { get; init; }
    public double ScaleIncrement { get; init; }
    public double AnimationDuration { get; init; }
    public double[] ScaleLevels { get; init; } = [];
}
