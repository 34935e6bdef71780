/*
 * Numbers the address-change and stop events 0 and 1, and Count is 2.
 */
namespace BrareVan.Nat.NetworkNotifications;

internal enum EEvents
{
    AddrChange = 0,
    Stop,
    Count
}
