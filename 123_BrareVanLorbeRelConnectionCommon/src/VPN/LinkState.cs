/*
 * Up, down or unknown link state; Up is zero, the default.
 */
namespace BrareVan.LorbeRel.Connection.Common.VPN;
public enum LinkState
{
    Up,
    Down,
    Unknown
}
