/*
 * Eight background colour tokens, each valued by its position in the list.
 */
namespace BrareVan.LorbeRel.Family.Settings.ViewModels;

internal enum FamilyAvatarColor
{
    BgAccent,
    BgSuccess,
    BgChartData2,
    BgChartData4,
    BgChartData7,
    BgChartData5,
    BgChartData3,
    BgChartData6
}
