/*
 * One WireGuard peer's settings and state; keepalive, byte counters and timings are nullable, so
 * they may be absent.
 */
namespace BrareVan.LibTelio.Entities;

public record WgPeer(
    string PublicKey,
    string Endpoint,
    string[] IpAddresses,
    uint? PersistentKeepaliveInterval,
    string[] AllowedIps,
    ulong? RxBytes,
    ulong? TimeSinceLastRxMs,
    ulong? TxBytes,
    ulong? TimeSinceLastHandshakeMs,
    string PresharedKey)
{
}
