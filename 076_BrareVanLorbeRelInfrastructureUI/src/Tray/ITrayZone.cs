/*
 * Zone that accepts generic view decorators typed to tray properties.
 */
using System.Windows;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Tray;

public interface ITrayZone : IZone
{
    void AddView(ViewDecorator<TrayZoneProperties> view);
}
