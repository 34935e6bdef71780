/*
 * The two states of a map view: collapsed or expanded.
 */
namespace BrareVan.LorbeRel.Map.Controls.Enums;

public enum MapState
{
    Collapsed,
    Expanded
}
