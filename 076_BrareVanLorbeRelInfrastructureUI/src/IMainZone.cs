/*
 * Defines a zone that accepts main zone view decorators as its views.
 */
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Main;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions;

public interface IMainZone : IZone
{
    void AddView(MainZoneViewDecorator view);
}
