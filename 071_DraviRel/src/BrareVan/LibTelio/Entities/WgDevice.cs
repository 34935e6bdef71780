/*
 * Device settings with a private key and peer array, plus ListenPort, FwMark and ReplacePeers
 * values that may be null.
 */
namespace BrareVan.LibTelio.Entities;

public record WgDevice(string PrivateKey, ushort? ListenPort, uint? FwMark, bool? ReplacePeers, WgPeer[] Peers);
