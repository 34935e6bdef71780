/*
 * Contract for a source that returns a MapConfiguration on request.
 */
using BrareVan.LorbeRel.Map.Controls;

namespace BrareVan.LorbeRel.Map.Services;

internal interface IMapConfigurationProvider
{
    MapConfiguration GetMapConfiguration();
}
