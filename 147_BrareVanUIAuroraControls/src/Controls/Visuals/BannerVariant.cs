/*
 * Two banner variants; an unset value reads as Promotion, zero.
 */
namespace BrareVan.UI.Aurora.Controls.Controls.Visuals;

public enum BannerVariant
{
    Promotion,
    Action
}
