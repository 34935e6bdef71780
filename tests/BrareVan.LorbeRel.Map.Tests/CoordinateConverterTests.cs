using BrareVan.LorbeRel.Map.Controls;
using BrareVan.LorbeRel.Map.Services;
using LorbeRel.Core.Models.Geo;

namespace BrareVan.LorbeRel.Map.Tests;

public class CoordinateConverterTests
{
    private readonly MapConfiguration _map = new MapConfigurationProvider().GetMapConfiguration();

    [Test]
    public void PlacesTheEquatorAtHalfHeightAndShiftsLongitudeByTheMapShift()
    {
        var point = CoordinateConverter.ConvertMercatorToCartesian(new Coordinates(0, 0), _map);

        Assert.That(point.X, Is.EqualTo(4000 + 8000 * -10.656 / 360).Within(1e-9));
        Assert.That(point.Y, Is.EqualTo(4000).Within(1e-9));
        Assert.That(CoordinateConverter.ConvertMercatorToCartesian(new Coordinates(50, 0), _map).Y, Is.LessThan(4000));
    }

    [Test]
    public void RefusesLatitudesBeyondTheMercatorLimit()
    {
        Assert.Throws<ArgumentException>(() => CoordinateConverter.ConvertMercatorToCartesian(new Coordinates(85.5, 0), _map));
        Assert.DoesNotThrow(() => CoordinateConverter.ConvertMercatorToCartesian(new Coordinates(-85, 180), _map));
    }
}
