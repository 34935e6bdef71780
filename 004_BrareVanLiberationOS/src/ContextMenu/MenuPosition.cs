/*
 * Entry placement; ContextMenu writes the member name unchanged as the registry Position value.
 */
namespace BrareVan.Liberation.OS.ContextMenu;

public enum MenuPosition
{
    Middle,
    Top,
    Bottom,
}
