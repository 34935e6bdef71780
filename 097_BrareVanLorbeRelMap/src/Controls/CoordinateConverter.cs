using System;
using System.Windows;
using LorbeRel.Core.Models.Geo;

namespace BrareVan.LorbeRel.Map.Controls;

/// <summary>
/// This class provides functionality to convert coordinates from one spherical projection to another cartesian projection
/// </summary>
internal static class CoordinateConverter
{
    public const double MercatorMaxLongitudeDegree = 180;
    public const double MercatorMaxLatitudeDegree = 85;

    /// <summary>
    /// Converts mercator (WGS84) coordinates to cartesian coordinates depending on map width and shift.
    /// No distance limitation for conversion so different scales can be used.
    /// </summary>
    public static Point ConvertMercatorToCartesian(Coordinates mercatorCoordinates,
        MapConfiguration mapConfiguration)
    {
        ValidateMercatorCoordinates(mercatorCoordinates);

        // x wraps into one map width, then the shift is added, e.g. width 360, longitude 0, shift
        // 10 gives 180 + 10 = 190.
        var x = mapConfiguration.MapWidth *
            (mercatorCoordinates.Longitude + MercatorMaxLongitudeDegree) / 360
            % mapConfiguration.MapWidth
            + MercatorLongitudeToCartesianX(
                mapConfiguration.LongitudeShift, mapConfiguration);

        // Dividing by 180 converts degrees to radians here; the constant only happens to equal
        // 180.
        double latitudeRadians = mercatorCoordinates.Latitude * Math.PI / MercatorMaxLongitudeDegree;
        // Mercator y term ln(tan(π/4 + φ/2)); it is 0 at the equator and grows without limit near
        // the poles, hence the ±85 check.
        var cosLat = Math.Log(Math.Tan((Math.PI / 4) + (latitudeRadians / 2.0)));

        // The equator sits at half the map height and north is smaller y; scaling by width over 2π
        // keeps the projection square, so height must match the width for the poles at ±85 to land
        // on the image.
        var y = (mapConfiguration.MapHeight / 2.0) - ((mapConfiguration.MapWidth * cosLat) / (2 * Math.PI));

        return new Point(x, y);
    }

    private static double MercatorLongitudeToCartesianX(double longitudeDegrees, MapConfiguration mapConfiguration)
    {
        return mapConfiguration.MapWidth * longitudeDegrees / 360;
    }

    private static void ValidateMercatorCoordinates(Coordinates coordinates)
    {
        // Bounds are inclusive, so exactly ±180 and ±85 pass; +180 wraps to the same x as −180.
        if (Math.Abs(coordinates.Longitude) > MercatorMaxLongitudeDegree
            || Math.Abs(coordinates.Latitude) > MercatorMaxLatitudeDegree)
        {
            throw new ArgumentException("Mercator coordinates should fall into range: longitude:[-180:180], latitude:[-85:85]");
        }
    }
}

/// <param name="MapWidth">Width of the map image or window width if unified map source used</param>
/// <param name="MapHeight">Height of the map image or window height if unified map source used</param>
/// <param name="LongitudeShift">Should be used if coordinate projection has a longitude shift</param>
/// <param name="VisibleMapWidth">Width of map area that is visible within window</param>
/// <param name="VisibleMapHeight">Height of map area that is visible within window</param>
/// <param name="MinScale">
/// Min possible map source scale: the lowest possible zoom level
/// Should match down to the last pixel, otherwise - empty areas may appear
/// This scale should not be possible to achieve by zooming
/// </param>
/// <param name="MaxScale">Max possible map source scale: 262144 uints equals 1 pixel</param>
/// <param name="DefaultScale">Pre configured by design scale, that will be used as a start level for zoom</param>
/// <param name="ScaleIncrement">How much to increase/decrease scale on each zoom</param>
/// <param name="AnimationDuration">Scale animation duration</param>
/// <param name="ScaleLevels">
/// Zoom levels arrey.
/// Based on zoom increment;
/// map source resolution;
/// source low resolution.
/// </param>
internal sealed class MapConfiguration
{
    public double MapWidth { get; set; }
    public double MapHeight { get; set; }
    public double LongitudeShift { get; set; }
    public double VisibleMapWidth { get; set; }
    public double VisibleMapHeight { get; set; }
    public double MinScale { get; set; }
    public double MaxScale { get; set; }
    public double DefaultScale { get; set; }
    public double ScaleIncrement { get; set; }
    public double AnimationDuration { get; set; }
    public double[] ScaleLevels { get; set; }
}
