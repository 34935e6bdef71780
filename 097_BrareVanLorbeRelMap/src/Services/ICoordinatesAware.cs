/*
 * Contract for objects that expose a read-only Coordinates value.
 */
using LorbeRel.Core.Models.Geo;

namespace BrareVan.LorbeRel.Map.Services;

internal interface ICoordinatesAware
{
    Coordinates Coordinates { get; }
}
