/*
 * The four pin states: disconnected, connecting, connected or disabled.
 */
namespace BrareVan.LorbeRel.Map.Controls.Enums;

internal enum PinState
{
    Disconnected,
    Connecting,
    Connected,
    Disabled
}
