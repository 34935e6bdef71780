/*
 * Exposes the layout's zones as an enumerable sequence of IZone.
 */
using System.Collections.Generic;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions;

public interface ILayoutManager
{
    IEnumerable<IZone> Zones { get; }
}
