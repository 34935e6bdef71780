/*
 * Mesh error categories; Telio names mirror VpnErrorType members but have different numeric
 * values.
 */
namespace BrareVan.LorbeRel.Connection.Common.Meshnet.Enums;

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
    Unknown
}
