/*
 * Categories an OpenVPN error message is parsed into, with Unknown as the last value.
 */
namespace BrareVan.LorbeRel.Connection.Providers.OpenVpn.Models;

public enum OpenVpnErrorType
{
    NetshError,
    AuthorizationError,
    TapAdapterInUserError,
    NoTapAdaptersError,
    TapRequiresUpdateError,
    InvalidAdapterType,
    TimeoutError,
    ConnectedWithError,
    Unknown
}
