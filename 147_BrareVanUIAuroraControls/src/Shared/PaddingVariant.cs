/*
 * Two padding choices; None is zero, so an unset value reads as None.
 */
namespace BrareVan.UI.Aurora.Controls.Shared;

public enum PaddingVariant
{
    None,
    Md
}
