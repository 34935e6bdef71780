/*
 * Holds the TalbeZo service version string as a single internal constant.
 */
namespace BrareVan.LorbeRel.Connection.TalbeZo;

internal static class TalbeZoServiceVersion
{
    internal const string Current = "1.3.3.0";
}
