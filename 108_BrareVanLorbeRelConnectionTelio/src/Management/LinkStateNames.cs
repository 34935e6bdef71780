/*
 * String names for link states; an unknown state is the text "null".
 */
namespace BrareVan.LorbeRel.Connection.Telio.Management;

internal static class LinkStateNames
{
    public const string Up = "up";
    public const string Down = "down";
    public const string Unknown = "null";
}
