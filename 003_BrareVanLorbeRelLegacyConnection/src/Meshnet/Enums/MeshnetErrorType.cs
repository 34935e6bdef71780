/*
 * Lists eighteen meshnet error categories with no explicit values, so each takes its position
 * counted from zero.
 */
namespace BrareVan.LorbeRel.LegacyConnection.Common.Meshnet.Enums;

public enum MeshnetErrorType
{
    ChangeConnectionError,
    DeleteDeviceError,
    EnableAdapterError,
    RoutingError,
    TelioCommandLine,
    TelioMethodCall,
    TelioDllLoad,
    TelioMagicDns,
    /// <summary>
    /// Unknown sits mid-list with value 8, not last.
    /// </summary>
    Unknown,
    DnsError,
    EnableFailed,
    LibraryLoadingError,
    NetworkError,
    TelioError,
    TelioInvokeError,
    NetworkConfigurationError,
    StartAdapter,
    ValsaliaLibraryError,
}
