/*
 * Enum of error kinds for VPN reconnection, with Unknown as zero.
 */
namespace BrareVan.LorbeRel.Vpn.Enums;

public enum VpnReconnectErrorType
{
    Unknown = 0,
    FailedToSendHandshakeInitiation = 1,
    HandshakeGiveUp = 2,
}
