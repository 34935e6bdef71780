using System.Collections.Generic;
using System.Linq;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;
using LorbeRel.Application.ViewModels.Shell.ModularZones.ProductHub;

namespace LorbeRel.Application.ViewModels.Shell.ModularZones;

/// <summary>
/// The shell's zones that modules place their views into (found by type through
/// LayoutManagerExtensions).
/// </summary>
public class LayoutManager(IEnumerable<IZone> zones, SecuritySuiteZone securitySuiteZone) : ILayoutManager
{
    public IEnumerable<IZone> Zones { get; } = zones.Append(securitySuiteZone).Distinct().ToList();
}
