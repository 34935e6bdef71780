/*
 * Short string values for analytics events: expanding and collapsing the map, opening it from a
 * reference, and the connect actions.
 */
namespace BrareVan.LorbeRel.Map.Common;

public static class AnalyticsConsts
{
    public const string ExpandMap = "expand";
    public const string CollapseMap = "close";
    public const string MapFromReference = "map";

    public const string Connect = "connect";
    public const string Reconnect = "reconnect";
    public const string SwitchLocation = "switch_location";
}
