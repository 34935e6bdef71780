/*
 * Keys for translatable texts: pin popover actions and the map's alt texts.
 */
namespace BrareVan.LorbeRel.Map.Common;

internal enum MapTranslationKeys
{
    PinPopoverConnect,
    PinPopoverSwitchLocation,
    PinPopoverReconnect,

    MapViewAltText,
    MapExpandButtonAltText,
    MapCollapseButtonAltText,
    MapZoomInButtonAltText,
    MapZoomOutButtonAltText
}
