/*
 * Library variants an installer handles; Full and Lite alias Telio and WireGuard.
 */
namespace BrareVan.LibTelio.Common;

public enum DllType
{
    Telio = 0,
    WireGuard
    ,Full = Telio,
    Lite = WireGuard
}
