/*
 * Two hero appearances; an unset value reads as Default, zero.
 */
namespace BrareVan.UI.Aurora.Controls.Controls.Visuals;

public enum HeroAppearance
{
    Default,
    Card
}
