/*
 * Numeric codes for OpenVPN connection failures; None is -1, below every positive code.
 */
namespace BrareVan.FendaTo.BridaLia.Enums.ExceptionCodes;

public enum OpenVpnExceptionCode
{
    None = -1,
    AuthorizationError = 1000051,
    TapAdapterInUse = 1000052,
    NoTapAdapter = 1000053,
    TapRequiresUpdate = 1000054,
    NetshError = 1000055,
    Timeout = 1000056,
    Unknown = 1000151,
    InvalidAdapterType = 1000152
}
