/*
 * Chooses between the default and large styles for banner risk text.
 */
namespace BrareVan.LorbeRel.DarkWebMonitor.Views.Controls;

public enum BannerRiskTextStyle
{
    Default,
    Large,
}
