/*
 * Builds a fixed map configuration on every call, with no inputs. The four ScaleLevels run from
 * MinScale to MaxScale, and DefaultScale equals MinScale, so the map starts fully zoomed out.
 */
using BrareVan.LorbeRel.Map.Controls;

namespace BrareVan.LorbeRel.Map.Services;

internal class MapConfigurationProvider : IMapConfigurationProvider
{
    public MapConfiguration GetMapConfiguration()
    {
        // A new instance is returned each time, so callers cannot change shared settings through
        // the result.
        return new MapConfiguration
        {
            MapWidth = 8000,
            MapHeight = 8000,
            VisibleMapHeight = 5750,
            VisibleMapWidth = 8000,
            LongitudeShift = -10.656,
            MinScale = 0.25,
            MaxScale = 1,
            DefaultScale = 0.25,
            ScaleIncrement = 0.025,
            AnimationDuration = 0.8,
            ScaleLevels = new[]
            {
                0.25,
                0.5,
                0.75,
                1,
            }
        };
    }
}
