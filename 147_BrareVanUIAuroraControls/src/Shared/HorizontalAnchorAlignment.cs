/*
 * Three alignments; Center, not Left, is zero and the default.
 */
namespace BrareVan.UI.Aurora.Controls.Shared;

public enum HorizontalAnchorAlignment
{
    Center,
    Left,
    Right
}
