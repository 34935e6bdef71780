/*
 * Link states with explicit values 0 to 3, Up being 0.
 */
namespace BrareVan.LorbeRel.LegacyConnection.Common.VPN;

public enum LinkState
{
    Up = 0,
    Down = 1,
    Unknown = 2,
    Nothello = 3,
}
